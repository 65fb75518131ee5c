/*
 * Shows the blueprint menu badge while any blueprint is unclaimed or unassembled. It re-checks
 * whenever a blueprint completes, starts assembling, finishes or is claimed.
 */
using System.Linq;
using Zenject;

public class BluePrintsNotification : MenuNotification<BluePrint>
{
	private BluePrintService bluePrintService;

	[Inject]
	public void Construct(BluePrintService bluePrintService)
	{
		this.bluePrintService = bluePrintService;
	}

	protected override void setUp()
	{
		// Subscribes to every blueprint the service holds at setup; tearDown removes the same
		// handlers from the same collection.
		foreach (BluePrint blueprint in bluePrintService.All)
		{
			blueprint.OnComplete += update;
			blueprint.OnAssemble += update;
			blueprint.OnFinish += update;
			blueprint.OnClaim += update;
		}
	}

	protected override void tearDown()
	{
		foreach (BluePrint blueprint in bluePrintService.All)
		{
			blueprint.OnComplete -= update;
			blueprint.OnAssemble -= update;
			blueprint.OnFinish -= update;
			blueprint.OnClaim -= update;
		}
	}

	public override bool ShouldShowNotification
	{
		get
		{
			bool shouldShow = bluePrintService.UnClaimed.Any() || bluePrintService.UnAssembled.Any();
			return shouldShow;
		}
	}
}
