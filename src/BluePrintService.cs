/*
 * Queries the repository's blueprints through filtered views that are re-evaluated on each
 * enumeration, so results follow the current time and progress.
 */
using System.Collections.Generic;
using System.Linq;
using Zenject;

public class BluePrintService
{
	[Inject]
	private BluePrintRepository repository;

	public IEnumerable<BluePrint> All => repository.BluePrints;

	public IEnumerable<BluePrint> UnCompleted => All.Where((BluePrint b) => !b.IsComplete);

	/// <summary>
	/// Includes blueprints that are still assembling as well as those whose assembly has not
	/// started.
	/// </summary>
	public IEnumerable<BluePrint> UnAssembled => All.Where((BluePrint b) => b.IsComplete && !b.IsAssembled);

	public IEnumerable<BluePrint> UnClaimed => All.Where((BluePrint b) => b.IsAssembled && !b.IsClaimed);

	public bool Grant(BluePrintPart bluePrintPart)
	{
		// First() throws when no uncompleted blueprint has this id; otherwise the result is always
		// true.
		BluePrint bluePrint = UnCompleted.Where((BluePrint b) => b.Config.Id == bluePrintPart.Id).First();
		bluePrint.Unlock(bluePrintPart.Part);
		return true;
	}

	public BluePrint FindByID(string id)
	{
		return All.FirstOrDefault((BluePrint b) => b.Config.Id == id);
	}

	public void SetSeen()
	{
		All.ToList().ForEach(delegate(BluePrint bb)
		{
			bb.SetSeen();
		});
	}
}
