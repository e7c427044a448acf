/*
 * Holds an inspector-chosen value of the Type enum in its type field; the component's own Start
 * does nothing.
 */
using UnityEngine;

public class LWFShader : MonoBehaviour {
    public enum Type {
        LWFNormalAdditional,
        LWFNormalAdditive,
        LWFNormalAdditiveAdditional,
        LWFPreMultipliedAlpha,
        LWFPreMultipliedAlphaAdditional,
        LWFPreMultipliedAlphaAdditive,
        LWFPreMultipliedAlphaAdditiveAdditional
    }

    public Type type;

    private void Start() {
    }
}
