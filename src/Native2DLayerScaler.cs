using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UI element and scaling calculation. And there is a certain dependence between them
/// </summary>
[ExecuteInEditMode]
public class Native2DLayerScaler : MonoBehaviour {
    public CanvasScaler referenceCanvas;


    void Start() {
        if (referenceCanvas) {
            // Each layer unit matches 100 canvas units. The scale is read only at Start, also in
            // the editor, so later canvas rescaling is not followed.
            transform.localScale = referenceCanvas.transform.localScale * 100;
        }
    }
} // class
