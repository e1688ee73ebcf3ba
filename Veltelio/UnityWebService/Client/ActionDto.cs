namespace Veltelio.UnityWebService.Client
{
    using System = global::System;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("NJsonSchema", "13.18.2.0 (NJsonSchema v10.8.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public class ActionDto 
    {
        [Newtonsoft.Json.JsonProperty("Idx", Required = Newtonsoft.Json.Required.DisallowNull)]
        public int Idx { get; set; }

        [Newtonsoft.Json.JsonProperty("ActionId", Required = Newtonsoft.Json.Required.Default, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string ActionId { get; set; }

        [Newtonsoft.Json.JsonProperty("ZoneId", Required = Newtonsoft.Json.Required.DisallowNull)]
        [System.ComponentModel.DataAnnotations.Required(AllowEmptyStrings = true)]
        public System.Guid ZoneId { get; set; }
    }

}
