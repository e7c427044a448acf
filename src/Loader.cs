/*
 * Runs one-time app start-up from the first Awake of any Loader; a static flag makes every later
 * instance return at once. It fixes a persistent player id, sets 60 fps and creates the audio
 * object. It then loads player data or creates new data, saves it, and loads data for upgrades,
 * statuses, abilities, stages and the rest. Finally it caches hero sound effects and starts the
 * ad, analytics and purchase services, passing the id to analytics.
 */
using UnityEngine;

public class Loader : MonoBehaviour {
    private static bool initialized = false;
    private static string uid;
    [SerializeField]
    private GameObject audioPrefab;
    [SerializeField]
    private GameObject omniataPrefab;

    private void Awake() {
        if(initialized) return;
        initialized = true;

        if(PlayerPrefsX.GetString("uid") != "") {
            uid = PlayerPrefsX.GetString("uid");
        } else {
            uid = GenerateUID();
            PlayerPrefsX.SetString("uid", uid);
        }

        Application.targetFrameRate = 60;
        Instantiate(audioPrefab);

        TelnotixDataLoader.Load();

        if(!Data.HasSavedData()) {
            Data.New();
        } else {
            Data.Load();
        }

        Data.Save();

        MainCamera.Initialize();
        UpgradeTree.LoadData();
        HeroStatus.LoadData();
        EnemyStatus.LoadData();
        RefugeeStatus.LoadData();
        Ability.LoadData();
        Stage.LoadData();
        Achievement.LoadData();
        Item.LoadData();
        GoldPack.LoadData();
        Dialog.LoadData();

        LWFLoader.SetLoader();

        // Caches sfx hero shot 0 to 2, sfx hero reload 0 to 2 and sfx blood 1 to 3.
        for(int i = 0; i < 3; i++) {
            Audio.CacheSfx("sfx hero shot " + i);
            Audio.CacheSfx("sfx hero reload " + i);
            Audio.CacheSfx("sfx blood " + (i + 1));
        }

        Heyzap.HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", Heyzap.HeyzapAds.FLAG_NO_OPTIONS);
        DontDestroyOnLoad(Instantiate(omniataPrefab));
        string omniataAppKey = "YOUR_OMNIATA_APP_KEY";
        OmniataSDK.Omniata.Instance.appDidLaunch(omniataAppKey, uid, "telnotix", OmniataSDK.Omniata.LogLevel.Debug);
        IAPManager.Initialize();
    }

    private static string GenerateUID() {
        string key = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";
        string res = "";
        // Builds a 40-character id from the 52 letters in key.
        for(int i = 0; i < 40; i++) {
            res += key[Random.GetInteger(0, key.Length - 1)];
        }
        Debug.Log(res);
        return res;
    }
}
