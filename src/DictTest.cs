/*
 * On Start, round-trips a new DictBla through the assigned SerializationService and logs both the
 * JSON and the value stored under "hello".
 */
using UnityEngine;

public class DictTest : MonoBehaviour
{
    [SerializeField] private SerializationService service;
	// Use this for initialization
	void Start ()
    {
        var json = service.Serialize(new DictBla());
        Debug.Log("Json " + json);
        var blub = service.Deserialize<DictBla>(json);
        Debug.Log("DictBla " + blub["hello"]);
    }
}
