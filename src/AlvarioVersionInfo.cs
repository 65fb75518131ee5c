/*
 * Deserializes a JSON array directly into a list of metadata records.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

[Serializable]
[JsonArray]
public class AlvarioVersionInfo : List<AlvarioMetaInfo>
{
}
