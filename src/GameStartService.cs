/*
 * Exposes the persisted game-start count and increases it whenever the application reports it is
 * no longer paused.
 */
using UnityEngine;
using Zenject;

public class GameStartService : MonoBehaviour
{
    [Header("Debug")] [SerializeField] private ElleLin.GameStarts gameStarts;

    [Inject]
    private void Construct(ElleLin.KingdomDataRepository repository)
    {
        // Shares the repository's GameStarts object, so increases are written into the persisted
        // user data.
        gameStarts = repository.Data.UserData.GameStarts;
    }

    void OnApplicationPause(bool paused)
    {
        if (!paused)
        {
            gameStarts.Increase();
        }
    }

    public int Starts
    {
        get { return gameStarts.Count; }
    }
}
