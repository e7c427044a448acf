/*
 * Lays out the bottom HUD bar once at start. It derives a side padding from the camera width and
 * applies it to the life, ammo and stage rows, and half of it to the ability row. It also hides
 * the items button's selection mark. The public fields are set in the inspector, and the Bottom
 * child with its four display children must exist.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUD : MonoBehaviour {
    public Button buttonPause;
    public Button buttonItems;

    public Button[] buttonItemList;
    public Button[] buttonAbilityList;

    public Text textLife;
    public Text textAmmo;
    public Text textStage;

    public Image progressBar;

    public Text textBossName;
    public Image bossHpBar;

    private void Start() {
        float width = MainCamera.GetWidth() - 14.4f;
        var bottom = transform.FindChild("Bottom");
        var abilityList = bottom.FindChild("Ability Display").GetComponent<HorizontalLayoutGroup>();
        var lifeList = bottom.FindChild("Life Display").GetComponent<GridLayoutGroup>();
        var ammoList = bottom.FindChild("Ammo Display").GetComponent<GridLayoutGroup>();
        var stageList = bottom.FindChild("Stage Display").GetComponent<HorizontalLayoutGroup>();
        // Example: if GetWidth returns 19.2, width is 4.8 and padding is 50, so the ability row
        // gets 25.
        int padding = (int)(width * 100 / 9.6f);
        lifeList.padding.right = lifeList.padding.left = ammoList.padding.right = ammoList.padding.left
            = stageList.padding.right = stageList.padding.left = padding;
        abilityList.padding.right = abilityList.padding.left = padding / 2;

        buttonItems.transform.FindChild("Selection").gameObject.SetActive(false);
    }
}
