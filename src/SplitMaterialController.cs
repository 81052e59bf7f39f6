/*
 * Only holds inspector references: step objects and the knife's two limit markers.
 */
using UnityEngine;

public class SplitMaterialController : MonoBehaviour
{
	public GameObject[] steps;

	public Transform knifeMinY;
	public Transform knifeMaxY;
}
