using UnityEngine;

/// <summary>
/// The feather missile a player throws at the game end (GameEndPlayerScript.StartThrow parents it to the weapon camera):
/// it flies out from the thrower's view along that view; the first of GameEndManagerScript's possible meshes that it
/// reaches and that is not coloured yet takes the thrower's colour and counts as coloured; then the missile is gone.
/// </summary>
public class FeatherMissile : MonoBehaviour
{
    public float speed = 30f;
    public float lifeTime = 3f;

    private Material throwerColor;

    void Start()
    {
        throwerColor = GetComponentInParent<CharacterControllerChambara>().myColor;
        Transform view = transform.parent;
        transform.SetParent(null);
        transform.position = view.position;
        transform.rotation = view.rotation;
        GetComponent<Rigidbody>().velocity = view.forward * speed;
        GetComponent<Collider>().enabled = true;
        Destroy(gameObject, lifeTime);
    }

    void OnTriggerEnter(Collider other)
    {
        GameEndManagerScript end = GameEndManagerScript.Instance;
        int index = System.Array.IndexOf(end.possibleMeshes, other.gameObject);
        if (index >= 0)
        {
            other.GetComponent<Renderer>().material = throwerColor;
            end.possibleMeshes[index] = null; // coloured: no longer possible
            end.meshesColored++;
            Destroy(gameObject);
        }
    }
}
