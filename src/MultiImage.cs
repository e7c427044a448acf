/*
 * Shows one serialized sprite on the sibling Image, picked by setting index.
 */
using UnityEngine;
using UnityEngine.UI;

public class MultiImage : MonoBehaviour {

    [SerializeField]
    private Sprite[] sprites;
    private int _index;
    public int index {
        get {
            return _index;
        }

        set {
            _index = value;
            // Out-of-range values throw here, after _index is already stored.
            GetComponent<Image>().sprite = sprites[_index];
        }
    }
}
