/*
 * Holds one metadata record read from JSON and exposes each private field through a read-only
 * property. Opt-in serialization means only fields marked JsonProperty are read or written, and
 * the same fields are also marked for Unity serialization.
 */
using Newtonsoft.Json;
using System;
using UnityEngine;
using Alvario.Modules.Translation;

[Serializable]
[JsonObject(MemberSerialization.OptIn)]
public class AlvarioMetaInfo
{
	[JsonProperty]
	[SerializeField]
	private string id;

	[JsonProperty]
	[SerializeField]
	private string version;

	[JsonProperty]
	[SerializeField]
	private bool active;

	/// <summary>
	/// The last five fields map to snake_case JSON keys, while id, version and active use their own
	/// field names.
	/// </summary>
	[JsonProperty("last_config_modification")]
	[SerializeField]
	private TranslationModule.LastMod lastMod;

	[JsonProperty("last_config_modified_hash")]
	[SerializeField]
	private string lastModHash;

	[JsonProperty("major_version")]
	[SerializeField]
	private int majorVersion;

	[JsonProperty("minor_version")]
	[SerializeField]
	private int minorVersion;

	[JsonProperty("patch_version")]
	[SerializeField]
	private int patchVersion;

	public string Id => id;

	public string Version => version;

	public bool Active => active;

	public TranslationModule.LastMod LastMod => lastMod;

	public string LastModHash => lastModHash;

	public int MajorVersion => majorVersion;

	public int MinorVersion => minorVersion;

	public int PatchVersion => patchVersion;
}
