/*
 * Holds one Plumage, FeatherBurst and Sword value together, set through the constructor.
 */
namespace Modifiers
{
    public class Modifier
    {
        public Plumage plumage;
        public FeatherBurst featherBurst;
        public Sword sword;
        public Modifier(Plumage p, FeatherBurst f, Sword s)
        {
            plumage = p;
            featherBurst = f;
            sword = s;
        }
    }
}
