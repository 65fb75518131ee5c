using System.Linq;
using JsonDiffPatch;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace BackendService

{
    /// <summary>
    /// Builds JSON Patch operations between two save states. Both states are wrapped in a
    /// SaveGameRequest, so every path starts under "/saveGame" or "/key", depending on how the
    /// serializer names those fields.
    /// </summary>
    public class DiffUtil
    {
        public DiffUtil()
        {
        }
        /**
     * Get the diff of two datatype objects as json string, serializing with the 
     * serializer given. "old" is the basis, meaning that the apply function
     * transforms "old" into "nu".
     */
        public static PatchObject[] GetPatchJson(object old, object nu, ISerializer serializer)
        {
            SaveGameRequest saveGameOld = new SaveGameRequest { saveGame = old };
            SaveGameRequest saveGameNew = new SaveGameRequest { saveGame = nu };

            string oldJson = serializer.SerializeObject(saveGameOld);
            string newJson = serializer.SerializeObject(saveGameNew);

            // Parsed separately because the patch is applied to jOld by ref below.
            JToken jOld = JToken.Parse(oldJson); //Needed as JObject gets converted in jsonDiffer.Diff
            JToken jNew = JToken.Parse(newJson);


            JsonDiffer jsonDiffer = new JsonDiffer();
            PatchDocument patch = jsonDiffer.Diff(jOld, jNew, true);

            JsonPatcher jsonPatcher = new JsonPatcher();
            // Applies the patch to the old tree so that a malformed patch shows up here instead of
            // on the server. jOld is not used afterwards.
            jsonPatcher.Patch(ref jOld, patch); // test if patch is ok

            string pString = patch.ToString();
            // This counts characters of the patch text, not the number of operations.
            Debug.Log(pString.Length + " Diffs Found");

            // Line breaks are stripped before parsing.
            return JsonConvert.DeserializeObject<PatchObject[]>(pString.Replace("\r", string.Empty).Replace("\n", string.Empty));

        }
    }
}

/// <summary>
/// One JSON Patch operation. from is used only by move and copy.
/// </summary>
public class PatchObject
{

    public string op;
    public string path;
    public object value;
    public string from;

}
