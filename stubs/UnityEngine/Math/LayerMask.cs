// Stand-in for Unity's LayerMask (UnityEngine): plain .NET, real maths.
namespace UnityEngine
{
    // Layers come from a small fixed table: Unity's built-in ones plus the layers this game names.
    public partial struct LayerMask
    {
        public int value;

        private static readonly string[] names = BuildNames();

        private static string[] BuildNames()
        {
            string[] n = new string[32];
            for (int i = 0; i < n.Length; i++) n[i] = "";
            n[0] = "Default";
            n[1] = "TransparentFX";
            n[2] = "Ignore Raycast";
            n[4] = "Water";
            n[5] = "UI";
            n[8] = "Game";
            n[9] = "GameParticles";
            n[10] = "Menu";
            n[11] = "MenuBackground";
            n[12] = "MenuTop";
            return n;
        }

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int intVal) { LayerMask m; m.value = intVal; return m; }

        // -1 for an unknown (or null/empty) name.
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            for (int i = 0; i < names.Length; i++) if (names[i] == layerName) return i;
            return -1;
        }

        // "" for a layer with no name or out of range.

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            if (layerNames == null) return 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer != -1) mask |= 1 << layer;
            }
            return mask;
        }
    }
}
