/*
 * Plain public-field holder with no logic; callers set every field directly.
 */
using System;

namespace Assets.Script.Modules.ClientStartManager
{
    public class PushInfo
    {
        /// <summary>
        /// If never set, this is DateTime.MinValue, and unset strings below are null.
        /// </summary>
        public DateTime pushTime;
        public string push_title;
        public string push_content;
        public string push_type;
        public string push_target;
        public string push_action_id;
        public string push_action;
        public string push_week;
    }
}
