namespace UnityEngine { }
namespace UnityEngine.UI { }
namespace InControl { }
namespace UnityStandardAssets.ImageEffects { }
