/*
 * Sends a keep-alive switch. A dictionary holds Enabled as the text true or false; DictToXml turns
 * it into XML under the root name Monitoring, and it goes out as a string request.
 */
using System;
using System.Collections.Generic;
using Common;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    public class SetKeepAliveRequest : SendStringRequest
    {
        public SetKeepAliveRequest(Boolean active)
            : base(BuildSetActiveMessage(active))
        {
        }

        private static string BuildSetActiveMessage (Boolean active)
        {
            var dict = new Dictionary<string, string>
            {
                ["Enabled"] = active ? "true" : "false"
            };

            return dict.DictToXml ("Monitoring");
        }
    }
}
