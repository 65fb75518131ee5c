/*
 * Push serializes what configRepository loads and sends it to the backend under the version typed
 * in versionText. The background turns green on a successful response, and red on a failed one or
 * a request error.
 */
using Teldator.Backend;
using Teldator.Backend.Request;
using Teldator.Backend.Response;
using UnityEngine;
using UnityEngine.UI;

public class PushConfig : MonoBehaviour
{
    [SerializeField] private Backend backend;
    [SerializeField] private Teldator.Config.ConfigRepository configRepository;
    [SerializeField] private SerializationService serializationService;
    [SerializeField] private Text versionText;
    [SerializeField] private Image background;

    public void Push()
    {
        var json = serializationService.Serialize(configRepository.Load());

        // int.Parse throws FormatException for non-numeric text before any request is made.
        backend.SetConfig(int.Parse(versionText.text), json, (result) =>
        {
            background.color = result.IsSuccess ? Color.green : Color.red;
        }, (error) =>
        {
            background.color = Color.red;
        });
    }

    public void GenerateDefault()
    {
        background.color = Color.yellow;
    }
}
