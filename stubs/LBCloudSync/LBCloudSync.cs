// Stand-in for the cloud-save plug-in (LBCloudSync): keeps the game's save in step with a cloud
// service at the address of its setting (the loopback web server by default). An upload gives a
// code valid five minutes; another device that enters it links to the same save. State lives in the
// LBCloud_* PlayerPrefs; requests run in the background and their events are raised in Update.
using System;
using System.Collections.Concurrent;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using LitJson;
using UnityEngine;

public class LBCloudSync : MonoBehaviour
{
	public static string ServerUrl = "http://127.0.0.1:8080/";

	static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

	public static LBCloudSync instance;

	public event Action onPingOk_event;
	public event Action<string> onPingError_event;
	public event Action onWasSynced;
	public event Action<string> onSyncStartError;
	public event Action onSyncStartSuccess;
	public event Action onAskWhichSaveToGet;
	public event Action<string> onNotFoundCodeError;
	public event Action<string> onSameIDCodeError;
	public event Action onNewSavesFromServer;

	/// <summary>
	/// The cloud save to load, once onNewSavesFromServer is raised.
	/// </summary>
	public string saveString;

	string cloudSaves;
	int cloudVersion;
	readonly ConcurrentQueue<Action> done = new ConcurrentQueue<Action>();

	/// <summary>
	/// Made on first use, on an object of the current scene.
	/// </summary>
	public static LBCloudSync getInstance()
	{
		if (instance == null)
			instance = new GameObject("LBCloudSync").AddComponent<LBCloudSync>();
		return instance;
	}

	public static int GetDateTicksInSeconds()
	{
		return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
	}

	/// <summary>
	/// Checks the service; a synced device then compares its save with the cloud one.
	/// </summary>
	void Start()
	{
		request("ping", new JsonData(), answer =>
		{
			raise(onPingOk_event);
			if (PlayerPrefs.GetInt("LBCloud_was_synced") == 1)
				check();
		}, (status, error) => raise(onPingError_event, error));
	}

	/// <summary>
	/// Uploads the saves and shows a new code valid five minutes ("LBCloud_time" holds when it was given).
	/// </summary>
	public void startSync(string saves)
	{
		JsonData body = account();
		body["save"] = saves;
		request("sync", body, answer =>
		{
			PlayerPrefs.SetString("LBCloud_account", (string)answer["account"]);
			PlayerPrefs.SetString("LBCloud_code", (string)answer["code"]);
			PlayerPrefs.SetInt("LBCloud_time", GetDateTicksInSeconds());
			PlayerPrefs.SetInt("LBCloud_was_synced", 1);
			agree((int)answer["version"], saves);
			raise(onSyncStartSuccess);
		}, (status, error) => raise(onSyncStartError, error));
	}

	/// <summary>
	/// Links this device to the save of the device that made the code.
	/// </summary>
	public void ProcessCloudCode(string code)
	{
		JsonData body = account();
		body["code"] = code;
		request("link", body, answer =>
		{
			PlayerPrefs.SetString("LBCloud_account", (string)answer["account"]);
			PlayerPrefs.SetInt("LBCloud_was_synced", 1);
			PlayerPrefs.SetString("LBCloud_hash", string.Empty);
			compare((int)answer["version"], (string)answer["save"]);
		}, (status, error) =>
		{
			if (status == 409)
				raise(onSameIDCodeError, error);
			else
				raise(onNotFoundCodeError, error);
		});
	}

	/// <summary>
	/// Keeps the local saves: they replace the cloud ones.
	/// </summary>
	public void overwriteCloudSaves()
	{
		upload(localSaves());
	}

	/// <summary>
	/// Takes the cloud saves: they replace the local ones.
	/// </summary>
	public void overwriteWithCloudSaves()
	{
		agree(cloudVersion, cloudSaves);
		saveString = cloudSaves;
		raise(onNewSavesFromServer);
	}

	/// <summary>
	/// Stops syncing this device.
	/// </summary>
	public static void Desync()
	{
		PlayerPrefs.SetInt("LBCloud_was_synced", 0);
		post("unlink", account()).ContinueWith(t => { });
	}

	void check()
	{
		request("get", account(), answer => compare((int)answer["version"], (string)answer["save"]), (status, error) =>
		{
			if (status == 404)
				PlayerPrefs.SetInt("LBCloud_was_synced", 0);
			raise(onSyncStartError, error);
		});
	}

	/// <summary>
	/// Equal saves are in step; when only one side changed since they last were, it wins; when
	/// both did, the player is asked.
	/// </summary>
	void compare(int version, string cloud)
	{
		string local = localSaves();
		cloudVersion = version;
		cloudSaves = cloud;
		if (cloud == local)
		{
			agree(version, local);
			raise(onWasSynced);
		}
		else if (version == PlayerPrefs.GetInt("LBCloud_version") && PlayerPrefs.GetString("LBCloud_hash") != string.Empty)
			upload(local);
		else if (hash(local) == PlayerPrefs.GetString("LBCloud_hash"))
			overwriteWithCloudSaves();
		else
			raise(onAskWhichSaveToGet);
	}

	void upload(string saves)
	{
		JsonData body = account();
		body["save"] = saves;
		request("put", body, answer =>
		{
			agree((int)answer["version"], saves);
			raise(onWasSynced);
		}, (status, error) => raise(onSyncStartError, error));
	}

	static void agree(int version, string saves)
	{
		PlayerPrefs.SetInt("LBCloud_version", version);
		PlayerPrefs.SetString("LBCloud_hash", hash(saves));
	}

	static string localSaves()
	{
		return DbManager.instance.storage.OuterXml;
	}

	static string hash(string saves)
	{
		return Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(saves ?? string.Empty)));
	}

	/// <summary>
	/// This device and the account it is linked to; the device id is made once.
	/// </summary>
	static JsonData account()
	{
		if (PlayerPrefs.GetString("LBCloud_id") == string.Empty)
			PlayerPrefs.SetString("LBCloud_id", Guid.NewGuid().ToString("N"));
		JsonData body = new JsonData();
		body["device"] = PlayerPrefs.GetString("LBCloud_id");
		body["account"] = PlayerPrefs.GetString("LBCloud_account");
		return body;
	}

	static async Task<(int, string)> post(string action, JsonData body)
	{
		try
		{
			HttpResponseMessage response = await http.PostAsync(ServerUrl.TrimEnd('/') + "/cloud/" + action,
				new StringContent(body.ToJson(), Encoding.UTF8, "application/json"));
			return ((int)response.StatusCode, await response.Content.ReadAsStringAsync());
		}
		catch (Exception e)
		{
			return (0, e.Message);
		}
	}

	/// <summary>
	/// Sends a request; the answer's handler runs in Update.
	/// </summary>
	void request(string action, JsonData body, Action<JsonData> ok, Action<int, string> failed)
	{
		post(action, body).ContinueWith(t =>
		{
			int status = t.Result.Item1;
			string text = t.Result.Item2;
			if (status == 200)
			{
				done.Enqueue(() => ok(JsonMapper.ToObject(text)));
				return;
			}
			string error = "NO CONNECTION";
			try
			{
				if (status != 0)
					error = (string)JsonMapper.ToObject(text)["error"];
			}
			catch (Exception) { }
			done.Enqueue(() => failed(status, error));
		});
	}

	void Update()
	{
		Action next;
		while (done.TryDequeue(out next))
			next();
	}

	static void raise(Action e)
	{
		if (e != null)
			e();
	}

	static void raise(Action<string> e, string value)
	{
		if (e != null)
			e(value);
	}
}
