/*
 * UI for moving a config between the backend and two local repositories. Get downloads a version
 * into encryptedRepository, Decrypt and Encrypt copy a config from one repository to the other,
 * and Push uploads encryptedRepository's config under the entered version. Results are shown as
 * green text, and errors as red text.
 */
using Teldator.Backend.Alvario;
using Teldator.Config;
using UnityEngine;
using UnityEngine.UI;

public class PushAlvarioConfig : MonoBehaviour
{
	[SerializeField]
	private AlvarioBackend backend;

	[SerializeField]
	private ConfigRepository decryptedRepository;

	[SerializeField]
	private ConfigRepository encryptedRepository;

	[SerializeField]
	private SerializationService serializationService;

	[SerializeField]
	private string defaultVersion = "0.1.15";

	[SerializeField]
	private InputField majorVersionText;

	[SerializeField]
	private InputField minorVersionText;

	[SerializeField]
	private InputField incrementVersionText;

	[SerializeField]
	private Text resultText;

	[SerializeField]
	private Image background;

	private void Awake()
	{
		// Fills the three input fields from defaultVersion through the property setter.
		versionFromInput = Version.FromString(defaultVersion);
	}

	/// <summary>
	/// The getter parses the three input fields on every read; int.Parse throws on empty or
	/// non-numeric text.
	/// </summary>
	private Version versionFromInput
	{
		get
		{
			int major = int.Parse(majorVersionText.text);
			int minor = int.Parse(minorVersionText.text);
			int increment = int.Parse(incrementVersionText.text);
			return new Version(major, minor, increment);
		}
		set
		{
			majorVersionText.text = value.Major.ToString();
			minorVersionText.text = value.Minor.ToString();
			incrementVersionText.text = value.Increment.ToString();
		}
	}

	public void Get()
	{
		backend.GetConfig(versionFromInput.ToString(), delegate(string result)
		{
			Config config = serializationService.Deserialize<Config>(result);
			onResult("Get " + config.ConfigVersion);
			encryptedRepository.Save(config);
		}, onError);
	}

	public void Decrypt()
	{
		Config config = encryptedRepository.Load();
		decryptedRepository.Save(config);
		onResult("Decrypt");
	}

	public void Encrypt()
	{
		Config config = decryptedRepository.Load();
		encryptedRepository.Save(config);
		onResult("Encrypt");
	}

	public void Push()
	{
		if (encryptedRepository.HasFile)
		{
			string version = versionFromInput.ToString();
			// The loaded config is given the entered version before serialization, so the pushed
			// data is stamped with the same version that is sent alongside it.
			Config config = encryptedRepository.Load().WithVersion(versionFromInput);
			string data = serializationService.Serialize(config);
			backend.SetConfig(version, data, delegate
			{
				onResult("Push " + config.ConfigVersion);
			}, onError);
		}
		else
		{
			// Without a saved file nothing is sent, and the screen shows NetworkError.
			onError(AlvarioBackend.Error.NetworkError);
		}
	}

	private void onResult(string result)
	{
		Debug.Log("Result : " + result);
		background.color = Color.green;
		resultText.text = result;
	}

	private void onError(AlvarioBackend.Error error)
	{
		Debug.Log("Error : " + error);
		background.color = Color.red;
		resultText.text = error.ToString();
	}
}
