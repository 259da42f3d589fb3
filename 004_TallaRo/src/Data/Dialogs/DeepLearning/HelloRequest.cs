/*
 * Opening message for the server. It is a dictionary with the editor protocol version and a
 * lower-cased branch string, which DictToXml turns into XML under the root name Hello;
 * SendStringRequest then sends it.
 */
using System;
using System.Collections.Generic;
using TallaRo.Data.Dialogs.DeepLearning.Communication;
using Common;

namespace TallaRo.Data.Dialogs.DeepLearning
{
    public class HelloRequest : SendStringRequest
    {
        public HelloRequest()
            : base (BuildHelloMessage())
        { }

        private static string BuildHelloMessage()
        {
            Dictionary<String, String> helloDict = new Dictionary<string, string>
            {
                ["Version"] = ServerCommunication.EditorProtocolVersion.ToString(),
                ["Branch"] = "5.1".ToLowerInvariant(),
            };

            return helloDict.DictToXml("Hello");
        }
    }
}
