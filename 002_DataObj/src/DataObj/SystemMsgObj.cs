/*
 * Reads one system message's id, title and content from a response dictionary into public fields.
 */
using UnityEngine;
using System.Collections;
using Common;

namespace DataObj
{
    public class SystemMsgObj : BaseObj
    {
        public int msgId;
        public string msgTitle;
        public string msgContent;

        public SystemMsgObj()
        {
        }

        /// <summary>
        /// Null input returns at once. A missing msg_id, title_m or content_x key leaves that field
        /// unchanged.
        /// </summary>
        public override void InitData(System.Collections.IDictionary data)
        {
            if (data == null)
            {
                return;
            }

            if (data.Contains("msg_id"))
            {
                this.msgId = data.GetValue<int>("msg_id");
            }
            if (data.Contains("title_m"))
            {
                this.msgTitle = data.GetValue<string>("title_m");
            }
            if (data.Contains("content_x"))
            {
                this.msgContent = data.GetValue<string>("content_x");
            }
        }
    }
}
