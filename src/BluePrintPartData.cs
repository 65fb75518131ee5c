/*
 * Saved state of one unlocked part; once seen is set, IsNewPart stops reporting it.
 */
using FullSerializer;
using UnityEngine;

[fsObject("BluePrintPartsData_v1")]
public class BluePrintPartData
{
	[SerializeField]
	public bool seen;
}
