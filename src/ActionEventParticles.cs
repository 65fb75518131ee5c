/*
 * Emits a burst of particles from the attached ParticleSystem, but only while the injected
 * ActionEventsService reports an active event. Awake caches the ParticleSystem and Zenject
 * supplies the service, so Emit needs both to have run first.
 */
using UnityEngine;
using Zenject;

[RequireComponent(typeof(ParticleSystem))]
public class ActionEventParticles : MonoBehaviour
{
    #region Variables
    /// <summary>
    /// Number of particles released by each Emit call.
    /// </summary>
    [SerializeField]
    private int count;

    private ParticleSystem actionEventParticleSystem;
    private ElleLin.ActionEventsService actionEventService;
    #endregion

    #region MonoBehaviour Functions
    void Awake()
    {
        actionEventParticleSystem = GetComponent<ParticleSystem>();
    }
    #endregion

    #region Zenject Construct Functions
    [Inject]
    public void Construct(ElleLin.ActionEventsService actionEventService)
    {
        this.actionEventService = actionEventService;
    }
    #endregion

    #region Public Functions
    public void Emit()
    {
        if (!actionEventService.IsEventActive) return;

        actionEventParticleSystem.Emit(count);
    }
    #endregion
}
