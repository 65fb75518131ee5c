/*
 * Saved progress for one blueprint, keyed by id, holding its unlocked parts and assembly state;
 * FullSerializer identifies it by its fsObject id.
 */
using FullSerializer;
using System;
using System.Collections.Generic;
using UnityEngine;

[fsObject("BluePrintData_v1")]
public class BluePrintData
{
	[SerializeField]
	public string id;

	[SerializeField]
	public bool claimed;

	[SerializeField]
	public bool assembleStarted;

	[SerializeField]
	public Dictionary<int, BluePrintPartData> parts = new Dictionary<int, BluePrintPartData>();

	[SerializeField]
	public DateTime assembleDate = new DateTime(1970, 1, 1);

	public BluePrintData(string id)
	{
		this.id = id;
	}

	/// <summary>
	/// Equality and the hash use only id, so two records with the same id match whatever their
	/// progress.
	/// </summary>
	public override bool Equals(object obj)
	{
		BluePrintData bluePrintData = obj as BluePrintData;
		if (bluePrintData != null)
		{
			return id == bluePrintData.id;
		}
		return false;
	}

	public override int GetHashCode()
	{
		return 1877310944 + EqualityComparer<string>.Default.GetHashCode(id);
	}
}
