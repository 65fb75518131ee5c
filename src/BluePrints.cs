/*
 * Builds the blueprint list UI. On Start it creates one view per blueprint, ordered by
 * Config.Index; when disabled it marks every unlocked part seen, so IsNewPart then reports false.
 */
using ElleLin;
using System.Linq;
using UnityEngine;
using Zenject;

public class BluePrints : MonoBehaviour
{
	[SerializeField]
	private BluePrintView viewPrefab;

	[SerializeField]
	private Transform content;

	private BluePrintService bluePrintService;

	private PrefabFactory prefabFactory;

	[Inject]
	public void Construct(BluePrintService bluePrintService, PrefabFactory prefabFactory)
	{
		this.bluePrintService = bluePrintService;
		this.prefabFactory = prefabFactory;
	}

	private void Start()
	{
		(from b in bluePrintService.All
			orderby b.Config.Index
			select b).ToList().ForEach(delegate(BluePrint b)
		{
			BluePrintView bluePrintView = prefabFactory.Create(viewPrefab);
			// Passing worldPositionStays false keeps the prefab's local layout under the content
			// parent.
			bluePrintView.transform.SetParent(content, worldPositionStays: false);
			bluePrintView.Set(b);
		});
	}

	private void OnDisable()
	{
		bluePrintService.SetSeen();
	}
}
