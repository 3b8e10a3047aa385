/*
 * Records an invite with its id, two further id fields and its creation date.
 */
using System;

    public class Invite
    {
        public Invite()
        {
        }

        public int InviteId { get; set; }
        public int SId { get; set; }
        public int IId { get; set; }
        public DateTime CreateDate { get; set; }
    }
