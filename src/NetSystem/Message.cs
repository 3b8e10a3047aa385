using Newtonsoft.Json;

namespace NetSystem
{
    /// <summary>
    /// Envelope of one network call: the caller's request data in, the server's answer and the
    /// outcome out. Sent as JSON { State, errorCode, msgType, Data, Checksum }.
    /// </summary>
    public class Message : NetRecord
    {
        public enum EState
        {
            NetError,
            NetOK
        }

        /// <summary>
        /// Stays NetError until a call that succeeds sets NetOK.
        /// </summary>
        public EState State = EState.NetError;

        public MNEErrorCode errorCode = MNEErrorCode.Unknown;

        public int msgType;

        [JsonProperty("Data")]
        private object mData;

        [JsonIgnore]
        public MNEErrorCode ErrorCode
        {
            get { return errorCode; }
        }

        public void SetData<T>(T data)
        {
            mData = data;
        }

        /// <summary>
        /// default(T) when nothing of type T was set.
        /// </summary>
        public T GetData<T>()
        {
            if (mData is T)
            {
                return (T)mData;
            }
            return default(T);
        }
    }
}
