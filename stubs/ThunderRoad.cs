// Stand-in for the game's ThunderRoad assembly: only the members the ButterStabs module uses.
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace ThunderRoad
{
    public class LevelModule
    {
        public virtual IEnumerator OnLoadCoroutine()
        {
            yield break;
        }
    }

    public static class Catalog
    {
        public enum Category { Damager }

        static List<CatalogData>[] dataLists = { new List<CatalogData>() };

        public static List<CatalogData> GetDataList(Category category) => dataLists[(int)category];

        // Nothing to rebuild: the lists hold the edited objects.
        public static void Refresh() { }
    }

    public class CatalogData
    {
    }

    public enum DamageType { Pierce, Slash, Blunt }

    public class DamageModifierData
    {
        public DamageType damageType;
        public List<Collision> collisions = new List<Collision>();

        public class Collision
        {
            public List<string> targetMaterialIds = new List<string>();
        }
    }

    public class DamagerData : CatalogData
    {
        public bool penetrationAllowed, dismembermentAllowed;
        public float penetrationDamper, penetrationHeldDamperIn, penetrationHeldDamperOut, dismembermentMinVelocity;
        public DamageModifierData damageModifierData;
        public List<Tier> tiers = new List<Tier>();

        public class Tier
        {
            public float dismembermentMaxHorizontalAngle, dismembermentMaxVerticalAngle;
        }
    }

    public class Item : MonoBehaviour
    {
        public bool isPenetrating, isGripped;
        public Transform flyDirRef;
        public Rigidbody rb;

        // Kept out of line so that a Harmony patch on it takes.
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Load()
        {
            rb = new Rigidbody();
        }
    }
}
