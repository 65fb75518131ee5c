// JsonDiffPatch replacement: a list of RFC 6902 operations, printed as a JSON array.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JsonDiffPatch
{
    public class PatchDocument
    {
        private readonly List<Operation> _operations;

        internal PatchDocument(IEnumerable<Operation> operations = null)
        {
            _operations = operations == null ? new List<Operation>() : operations.ToList();
        }

        internal IList<Operation> Operations
        {
            get { return _operations; }
        }

        /// <summary>The operations as a JSON array of {op, path, value} ({op, path, from} for move and copy).</summary>
        public override string ToString()
        {
            var array = new JArray();
            foreach (Operation operation in _operations)
            {
                var item = new JObject { { "op", operation.Op }, { "path", operation.Path } };
                if (operation.From != null)
                {
                    item["from"] = operation.From;
                }
                if (operation.Op == "add" || operation.Op == "replace" || operation.Op == "test")
                {
                    item["value"] = operation.Value;
                }
                array.Add(item);
            }
            return array.ToString(Formatting.None);
        }
    }

    /// <summary>One RFC 6902 operation; Value is a JSON null token, never null, for add, replace and test.</summary>
    internal sealed class Operation
    {
        public Operation(string op, string path, string from, JToken value)
        {
            Op = op;
            Path = path;
            From = from;
            Value = value ?? (op == "add" || op == "replace" || op == "test" ? JValue.CreateNull() : null);
        }

        public string Op { get; private set; }

        public string Path { get; private set; }

        public string From { get; private set; }

        public JToken Value { get; private set; }
    }
}
