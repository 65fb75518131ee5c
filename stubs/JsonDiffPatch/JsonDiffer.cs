// JsonDiffPatch replacement: RFC 6902 diff of two JSON trees, handing on to JsonDiffPatch.Net.
using System.Linq;
using JsonDiffPatchDotNet;
using JsonDiffPatchDotNet.Formatters.JsonPatch;
using Newtonsoft.Json.Linq;

namespace JsonDiffPatch
{
    public class JsonDiffer
    {
        /// <summary>
        /// The operations that turn from into to. With useIdPropertyToDetermineEquality, array items
        /// that are objects with an "id" property are matched by that id rather than by position.
        /// </summary>
        public PatchDocument Diff(JToken from, JToken to, bool useIdPropertyToDetermineEquality)
        {
            var options = new Options { TextDiff = TextDiffMode.Simple };
            if (useIdPropertyToDetermineEquality)
            {
                options.ObjectHash = token =>
                {
                    var jObject = token as JObject;
                    JToken id = jObject == null ? null : jObject["id"];
                    return id == null ? token.ToString(Newtonsoft.Json.Formatting.None) : id.ToString(Newtonsoft.Json.Formatting.None);
                };
            }
            JToken delta = new JsonDiffPatchDotNet.JsonDiffPatch(options).Diff(from, to);
            if (delta == null)
            {
                return new PatchDocument();
            }
            return new PatchDocument(new JsonDeltaFormatter().Format(delta)
                .Select(o => new Operation(o.Op, o.Path, o.From, o.Value == null ? null : JToken.FromObject(o.Value))));
        }
    }
}
