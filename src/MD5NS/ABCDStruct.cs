/*
 * Groups four unsigned 32-bit words into one mutable value type that is copied on assignment.
 */
using System;
namespace MD5NS {
    internal struct ABCDStruct {
        public UInt32 A;
        public UInt32 B;
        public UInt32 C;
        public UInt32 D;
    }
}
