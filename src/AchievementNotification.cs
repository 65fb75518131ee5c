/*
 * Drives a menu notification badge for achievements, shown only when an Achievements component has
 * something to claim and the side-menu button's blockable ID is not blocked. setUp and tearDown
 * attach and detach update to the Achievements claim and progress events, and ToggleBlocked also
 * just calls update, so ShouldShowNotification reads the blocked state from the BlockableService
 * itself. With no Achievements in the scene the badge stays hidden, and setUp and tearDown do
 * nothing.
 */
using UnityEngine;

public class AchievementNotification : MenuNotification<ElleLin.Achievement>, ElleLin.IBlockable
{
    private readonly string _blockableID = ElleLin.GlobalBlockableID.SideMenuAchievmentsMenuButton.ToString();

    ElleLin.Achievements achievements;

    /// <summary>
    /// Looks the Achievements component up on first use and caches it; while none is found, every
    /// access searches the scene again.
    /// </summary>
    ElleLin.Achievements getAchievements
    {
        get {
            if (achievements == null)
                achievements = GameObject.FindObjectOfType<ElleLin.Achievements>();
            return achievements;
        }
    }
    ElleLin.BlockableService _blockableService;

    [Zenject.Inject]
    void Construct(ElleLin.BlockableService blockableService) {
        _blockableService = blockableService;
    }

    public void ToggleBlocked(bool isBlocked)
    {
        update();
    }

    public string GetBlockableID()
    {
        return _blockableID;
    }

    protected override void setUp()
    {
        var achievements = getAchievements;
        if (achievements == null)
            return;

        achievements.OnClaim += update;
        achievements.OnProgressChange += update;
    }

    protected override void tearDown()
    {
        var achievements = getAchievements;
        if (achievements == null)
            return;

        achievements.OnClaim -= update;
        achievements.OnProgressChange -= update;
    }

    public override bool ShouldShowNotification
    {
        get
        {
            var achievements = getAchievements;
            var isBlocked = _blockableService.IsBlockableIDBlocked(_blockableID);
            if (achievements == null)
                return false;

            var showNotification = !isBlocked && achievements.HasClaimableAchievements;
            return showNotification; 
        }
    }
}
