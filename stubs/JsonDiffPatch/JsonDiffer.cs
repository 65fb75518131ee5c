// JsonDiffPatch replacement: RFC 6902 diff of two JSON trees; JsonDiffPatch.Net finds the changes.
using System;
using System.Collections.Generic;
using System.Linq;
using JsonDiffPatchDotNet;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JsonDiffPatch
{
    public class JsonDiffer
    {
        /// <summary>
        /// The operations that turn from into to. JsonDiffPatch.Net computes the delta; it is turned
        /// into operations here. In an array, removals go first (highest old index first), then
        /// insertions (lowest new index first), then changes inside items at their new index. With
        /// useIdPropertyToDetermineEquality, array items that are objects with an "id" property are
        /// matched by that id, so a changed item is patched in place rather than replaced; the
        /// package leaves out the changes inside such an item when it sits in an array's unchanged
        /// head or tail, so when those operations do not give to, the diff is made again without id
        /// matching.
        /// </summary>
        public PatchDocument Diff(JToken from, JToken to, bool useIdPropertyToDetermineEquality)
        {
            if (useIdPropertyToDetermineEquality)
            {
                PatchDocument byId = diff(from, to, true);
                JToken check = from.DeepClone();
                try
                {
                    new JsonPatcher().Patch(ref check, byId);
                    if (JToken.DeepEquals(check, to))
                    {
                        return byId;
                    }
                }
                catch (InvalidOperationException)
                {
                }
            }
            return diff(from, to, false);
        }

        private static PatchDocument diff(JToken from, JToken to, bool matchById)
        {
            var options = new Options
            {
                TextDiff = TextDiffMode.Simple,
                DiffArrayOptions = new ArrayOptions { DetectMove = false }
            };
            if (matchById)
            {
                options.ObjectHash = token =>
                {
                    var jObject = token as JObject;
                    JToken id = jObject == null ? null : jObject["id"];
                    return (id ?? token).ToString(Formatting.None);
                };
            }
            JToken delta = new JsonDiffPatchDotNet.JsonDiffPatch(options).Diff(from, to);
            var operations = new List<Operation>();
            if (delta != null)
            {
                addOperations(delta, "", operations);
            }
            return new PatchDocument(operations);
        }

        private static void addOperations(JToken delta, string path, List<Operation> operations)
        {
            var change = delta as JArray;
            if (change != null)
            {
                if (change.Count == 1)
                {
                    operations.Add(new Operation("add", path, null, change[0]));
                }
                else if (change.Count == 2)
                {
                    operations.Add(new Operation("replace", path, null, change[1]));
                }
                else if (change.Count == 3 && (int)change[2] == 0)
                {
                    operations.Add(new Operation("remove", path, null, null));
                }
                else
                {
                    throw new NotSupportedException("unexpected delta at " + path + ": " + delta.ToString(Formatting.None));
                }
                return;
            }

            var children = (JObject)delta;
            if ((string)children["_t"] != "a")
            {
                foreach (JProperty property in children.Properties())
                {
                    addOperations(property.Value, path + "/" + property.Name.Replace("~", "~0").Replace("/", "~1"), operations);
                }
                return;
            }

            List<JProperty> items = children.Properties().Where(p => p.Name != "_t").ToList();
            foreach (JProperty removed in items.Where(p => p.Name.StartsWith("_")).OrderByDescending(p => int.Parse(p.Name.Substring(1))))
            {
                addOperations(removed.Value, path + "/" + removed.Name.Substring(1), operations);
            }
            List<JProperty> atNewIndex = items.Where(p => !p.Name.StartsWith("_")).OrderBy(p => int.Parse(p.Name)).ToList();
            foreach (JProperty added in atNewIndex.Where(isAddition))
            {
                addOperations(added.Value, path + "/" + added.Name, operations);
            }
            foreach (JProperty changed in atNewIndex.Where(p => !isAddition(p)))
            {
                addOperations(changed.Value, path + "/" + changed.Name, operations);
            }
        }

        private static bool isAddition(JProperty item)
        {
            var change = item.Value as JArray;
            return change != null && change.Count == 1;
        }
    }
}
