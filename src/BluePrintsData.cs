/*
 * The saved list of blueprint progress records that BluePrintRepository reads and appends to.
 */
using FullSerializer;
using System.Collections.Generic;
using UnityEngine;

[fsObject("BluePrintsData_v1")]
public class BluePrintsData
{
	[SerializeField]
	public List<BluePrintData> bluePrints = new List<BluePrintData>();
}
