/*
 * Gives each local player its own render layers. InitWithID stores the player index and adds layer
 * bits to the three cameras' culling masks. It then moves every first-person object hierarchy onto
 * the first-person start layer plus that index. Each LayerMask field is treated as one starting
 * bit, and player n uses the bit n places above it.
 */
using UnityEngine;

namespace BelvaNo.Player
{
    [RequireComponent(typeof(CharacterControllerChambara))]
    public class PlayerHierarchyLayerConfigurator : MonoBehaviour
    {
        [SerializeField]
        Camera playerCamera;
        [SerializeField]
        Camera weaponCamera;
        [SerializeField]
        Camera userInterfaceCamera;

        [SerializeField]
        LayerMask playerModelStartLayer;
        [SerializeField]
        LayerMask playerFirstPersonObjectsStartLayer;
        [SerializeField]
        LayerMask playerUIStartLayer;

        [SerializeField]
        GameObject[] firstPersonObjects;

        public int ID
        {
            get;
            private set;
        }

        public void InitWithID(int id)
        {
            ID = id;
            ConfigureCameras();
            ConfigureObjectsForLayer(firstPersonObjects,
                                     playerFirstPersonObjectsStartLayer);
        }

        void ConfigureObjectsForLayer(GameObject[] objects, LayerMask startLayer)
        {
            // Converts the mask to a layer number, so 256 gives 8; if several bits are set,
            // floor(log2) picks the highest one.
            var layer = Mathf.FloorToInt(Mathf.Log(startLayer.value, 2f));

            foreach (var gameObject in objects)
            {
                ConfigureHierarchy(gameObject.transform, layer);
            }
        }

        void ConfigureHierarchy(Transform root, int startLayer)
        {
            root.gameObject.layer = startLayer+ID;
            for(var i=0; i < root.childCount ; i++)
            {
                var child = root.GetChild(i);

                // Leaves and inner nodes both end up on startLayer+ID, inner nodes through the
                // first line of the recursive call.
                if (child.childCount > 0)
                {
                    ConfigureHierarchy(child, startLayer);
                }
                else
                {
                    child.gameObject.layer = startLayer+ID;
                    continue;
                }
            }
        }

        void ConfigureCameras()
        {
            // does not show model of self
            ConfigureCameraCullingMask(playerCamera, playerModelStartLayer);
            // OR ing for addative bit mask
            weaponCamera.cullingMask |= ((int)playerFirstPersonObjectsStartLayer << ID);
            userInterfaceCamera.cullingMask |= ((int)playerUIStartLayer << ID);
        }

        void ConfigureCameraCullingMask(Camera camera, LayerMask start)
        {
            // Adds every other player's model layer, up to the stored maximum player count, and
            // leaves out this player's bit so its camera does not draw its own model. Bits are
            // only ORed in, so any mask bits already set are kept.
            for (var player = 0; player < GameSettings.MaxPlayerCount.value; player++)
            {
                if (player != ID)
                {
                    camera.cullingMask |= ((int)start << player);
                }
            }
        }
    }

}
