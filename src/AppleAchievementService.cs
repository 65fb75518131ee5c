/*
 * Platform achievement service that only overrides the inherited Icon and Name with values set in
 * the inspector.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SocialPlatforms;
using ElleLin;

public class AppleAchievementService : AchievementService
{
    [SerializeField]
    private string _name;
    [SerializeField]
    private Sprite icon;

    public override Sprite Icon { get { return icon; } }
    public override string Name { get { return _name; } }
}
