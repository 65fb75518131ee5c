/*
 * Identifies one part of one blueprint by blueprint id and part number, as passed to
 * BluePrintService.Grant.
 */
using UnityEngine;

public class BluePrintPart
{
	[SerializeField]
	private string id;

	[SerializeField]
	private int part;

	public string Id => id;

	public int Part => part;

	public BluePrintPart(string id, int part)
	{
		this.id = id;
		this.part = part;
	}

	public override string ToString()
	{
		return $"[Id : {id}] [Part : {part.ToString()}]";
	}
}
