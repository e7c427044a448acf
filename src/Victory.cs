/*
 * Plays the stage-victory badge and the earned gems. Show records the gem count and listens for
 * the badge's trigger, finish and complete events. On trigger, the gems are shown one by one, each
 * starting 0.7 s after the previous one finishes; if noGem is set, the badge goes straight to its
 * finish movie instead. After the last gem, the shine appears if every gem of the stage was
 * earned, and then the finish movie plays. The finish event hides shine and gems, and the complete
 * event raises onComplete, which needs a subscriber.
 */
using LWF;
using UnityEngine;

public class Victory : MonoBehaviour {
    public event System.Action onComplete;

    [SerializeField]
    private LWFObject lwfBadge;
    [SerializeField]
    private LWFObject lwfShine;
    [SerializeField]
    private LWFObject[] lwfGemList;
    private int gem;
    private int totalGem;
    private bool noGem;

    public void Show(int gem, bool noGem) {
        this.noGem = noGem;
        this.totalGem = gem;
        this.gem = 0;
        transform.FindChild("Shine").gameObject.SetActive(false);
        lwfBadge.AddEventHandler("trigger", OnBadgeTrigger);
        lwfBadge.AddEventHandler("finish", OnBadgeFinish);
        lwfBadge.AddEventHandler("complete", OnBadgeComplete);
    }

    private void OnBadgeTrigger(Movie movie, Button button) {
        if(!noGem) {
            lwfBadge.ClearEventHandler("trigger");
            for(int i = 1; i <= Stage.TotalGemPerStage; i++) {
                transform.FindChild("Gem " + i).gameObject.SetActive(true);
            }
            this.ShowGem();
        } else {
            this.Finish();
        }
    }

    private void ShowGem() {
        lwfGemList[gem].GotoAndPlayMovie("_root.mc", "show", false);
        lwfGemList[gem].AddEventHandler("complete", OnGemComplete);

        // The last gem plays sfx gem 2; the others play sfx gem 1.
        if(gem < totalGem - 1) {
            Audio.PlaySfx("sfx gem 1");
        } else {
            Audio.PlaySfx("sfx gem 2");
        }
    }

    private void OnGemComplete(Movie movie, Button button) {
        lwfGemList[gem].ClearEventHandler("complete");
        // Example with 2 of 3 gems: gem 0 shows, then gem 1 after 0.7 s. gem then becomes 2, which
        // is not 3, so no shine appears before Finish.
        if(++gem < totalGem) {
            Invoke("ShowGem", 0.7f);
        } else {
            if(gem == Stage.TotalGemPerStage) {
                transform.FindChild("Shine").gameObject.SetActive(true);
            }
            this.Finish();
        }
    }

    private void Finish() {
        lwfBadge.GotoAndPlayMovie("_root.mc", "finish", false);
    }

    private void OnBadgeFinish(Movie movie, Button button) {
        lwfBadge.ClearEventHandler("finish");
        transform.FindChild("Shine").gameObject.SetActive(false);
        for(int i = 1; i <= Stage.TotalGemPerStage; i++) {
            transform.FindChild("Gem " + i).gameObject.SetActive(false);
        }
    }

    private void OnBadgeComplete(Movie movie, Button button) {
        lwfBadge.ClearEventHandler("complete");
        onComplete();
    }

    private void OnShineComplete(Movie movie, Button button) {
        lwfShine.ClearEventHandler("complete");
        transform.FindChild("Shine").gameObject.SetActive(false);
        this.Finish();
    }
}
