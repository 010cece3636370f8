/*
 * Carries a plugin call's outcome back over the service contract: a success flag, a message text
 * and any variables the plugin returned.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace LordeTix.Server.Plugin
{
    [DataContract(Name = "ActionResult", Namespace = "http://lordetix/applicationserver")]
    public class ActionResult
    {
        [DataMember(Name = "Successfull")]
        public bool Successfull;
        [DataMember(Name = "Result")]
        public string Result = string.Empty;
        [DataMember(Name = "Variables")]
        public Dictionary<string, object> Variables;
    }
}
