/*
 * Holds one player's answer to a survey as a record type derived from NetSystem.NetRecord. Its
 * fields are exposed through plain properties, and it has no logic of its own.
 */
using System;

    public class GameSurvey : NetSystem.NetRecord
    {
        int id = 0;
        int playerId = 0;
        string answer = string.Empty;
        /// <summary>
        /// Set to the UTC clock when the object is built, so a record whose CreateTime is never
        /// assigned carries its construction time rather than a default date.
        /// </summary>
        DateTime dateTime = DateTime.UtcNow;

        int build = 0;      //创建时的服务器build
        int surveyId = 0;
        int commited = 0;       // 是否在此次提交中
        public GameSurvey()
        {
        }

        public int Id
        {
            get { return id; }
            set { id = value; }
        }
        //玩家id
        public int PlayerId
        {
            get { return playerId; }
            set { playerId = value; }
        }
        //玩家答案
        public string Answer
        {
            get { return answer; }
            set { answer = value; }
        }
        //创建时间
        public DateTime CreateTime
        {
            get { return dateTime; }
            set { dateTime = value; }
        }
        /// <summary>
        /// Private, so only code inside this class can read or set the build value.
        /// </summary>
        private int Build
        {
            get {
                return build;
            }
            set {
                build = value;
            }
        }
        public int SurveyId {
            get {
                return surveyId;
            }
            set {
                surveyId = value;
            }
        }
        public int Commited {
            get {
                return commited;
            }
            set {
                commited = value;
            }
        }
    }
