/*
 * Shows a per-player marker in one of five looks, each drawn by its own renderer, and tints it
 * with a primary and an outline color. UpdateModel stores the chosen look, enables only that
 * look's renderer, then calls UpdateColor. UpdateColor writes the two colors into the first two
 * material slots of that renderer. Later UpdateColor calls go by the stored look, so colors can
 * change without switching models.
 */
using UnityEngine;

public class ControllerMarker : MonoBehaviour {

	public enum MarkerModel{
		Default, Xbox, PS, Key, Egg
	}

	/// <summary>
	/// This is Default, the enum's first value, until UpdateModel is called.
	/// </summary>
	MarkerModel model;

	public GameObject xboxModel;
	public GameObject psModel;
	public GameObject keyModel;
	public GameObject eggModel;

	// Use this for initialization
	void Start () {
		// Each block only touches Renderer.materials when there are at least two. Reading that
		// property gives the renderer its own material instances, so tinting this marker leaves
		// other objects that share the materials unchanged.
		if (GetComponent<Renderer> () != null && GetComponent<Renderer>().materials.Length >= 2) {
			GetComponent<Renderer>().materials[0] = GetComponent<Renderer>().materials[0]; //primary
			GetComponent<Renderer>().materials[0] = GetComponent<Renderer>().materials[1]; //outline
		}
		if (xboxModel != null && xboxModel.GetComponent<Renderer> ().materials.Length >= 2) {
			xboxModel.GetComponent<Renderer>().materials[0] = xboxModel.GetComponent<Renderer>().materials[0]; //primary
			xboxModel.GetComponent<Renderer>().materials[1] = xboxModel.GetComponent<Renderer>().materials[1]; //outline
		}
		if (psModel != null && psModel.GetComponent<Renderer> ().materials.Length >= 2) {
			psModel.GetComponent<Renderer>().materials[0] = psModel.GetComponent<Renderer>().materials[0]; //primary
			psModel.GetComponent<Renderer>().materials[1] = psModel.GetComponent<Renderer>().materials[1]; //outline
		}
		if (keyModel != null && keyModel.GetComponent<Renderer> ().materials.Length >= 2) {
			keyModel.GetComponent<Renderer>().materials[0] = keyModel.GetComponent<Renderer>().materials[0]; //primary
			keyModel.GetComponent<Renderer>().materials[1] = keyModel.GetComponent<Renderer>().materials[1]; //outline
		}
		if (eggModel != null && eggModel.GetComponent<Renderer> ().materials.Length >= 2) {
			eggModel.GetComponent<Renderer>().materials[0] = eggModel.GetComponent<Renderer>().materials[0]; //primary
			eggModel.GetComponent<Renderer>().materials[1] = eggModel.GetComponent<Renderer>().materials[1]; //outline
		}
	}

	public void UpdateModel(MarkerModel modl, Color primary, Color outline){
		model = modl;

		// This object's Renderer and all four model fields must be assigned, since they are used
		// without null checks; exactly one renderer ends up enabled.
		GetComponent<Renderer>().enabled = model == MarkerModel.Default;
		xboxModel.GetComponent<Renderer>().enabled = model == MarkerModel.Xbox;
		psModel.GetComponent<Renderer>().enabled = model == MarkerModel.PS;
		keyModel.GetComponent<Renderer>().enabled = model == MarkerModel.Key;
		eggModel.GetComponent<Renderer>().enabled = model == MarkerModel.Egg;

		UpdateColor (primary, outline);
	}

	public void UpdateColor(Color primary, Color outline){
		// Slot order differs by look: Default, Xbox and PS put outline in slot 0 and primary in
		// slot 1, while Key and Egg put primary first. The chosen renderer needs at least two
		// materials, or the index throws.
		if (model == MarkerModel.Default) {
			GetComponent<Renderer>().materials[0].color = outline; //outline mat
			GetComponent<Renderer>().materials[1].color = primary; // prim mat
		} else if (model == MarkerModel.Xbox) {
			xboxModel.GetComponent<Renderer>().materials[0].color = outline;
			xboxModel.GetComponent<Renderer>().materials[1].color = primary;
		} else if (model == MarkerModel.PS) {
			psModel.GetComponent<Renderer>().materials[0].color = outline;
			psModel.GetComponent<Renderer>().materials[1].color = primary;
		} else if (model == MarkerModel.Key) {
			keyModel.GetComponent<Renderer>().materials[0].color = primary;
			keyModel.GetComponent<Renderer>().materials[1].color = outline;

		} else if (model == MarkerModel.Egg) {
			eggModel.GetComponent<Renderer>().materials[0].color = primary;
			eggModel.GetComponent<Renderer>().materials[1].color = outline;

		}
	}
}
