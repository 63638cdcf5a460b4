/*
 * Adjusts every catalog damager that allows penetration when the level module loads. Pierce and
 * slash damagers get the configured dampers and can have their collision target materials
 * replaced, and those that also allow dismemberment get a new velocity threshold and angle limits.
 * Afterwards two settings are copied into static fields that a postfix on Item.Load reads each
 * time it runs. When enabled, that postfix adds a component to each loaded item, and the component
 * pushes the item forward while it is penetrating and not gripped.
 */
using System.Collections;
using System.Collections.Generic;
using HarmonyLib;
using ThunderRoad;
using UnityEngine;

namespace ButterStabs
{
    public class ButterStabs : LevelModule
    {

        public bool ConstantPierce;
        public bool ButteryDismember;
        public bool PierceableEverything;
        public bool SlashableEverything;
        public bool ButterStab;
        public bool ButterSlash;

        /// <summary>
        /// Force passed to AddForce on every frame in which the push applies.
        /// </summary>
        public float ConstantPierceForce;
        public float DismemVelocityMin;
        public float DismemHorizontalRotation;
        public float DismemVerticalRotation;
        public float StabDamper;
        public float StabDamperHeldIn;
        public float StabDamperHeldOut;
        public float SlashDamper;
        public float SlashDamperHeldIn;
        public float SlashDamperHeldOut;

        /// <summary>
        /// Replaces each collision's target list on pierce damagers. An empty array leaves those
        /// collisions with no target materials.
        /// </summary>
        public string[] PierceableMaterials;
        public string[] SlashableMaterials;

        public override IEnumerator OnLoadCoroutine()
        {
            Debug.Log("Butter Stabs has loaded!");
            // Only damagers with penetrationAllowed are changed. The dismemberment step is nested
            // inside this check, so a damager that can dismember but not penetrate keeps its
            // values.
            foreach(DamagerData damager in Catalog.GetDataList(Catalog.Category.Damager))
            {
                if (damager.penetrationAllowed)
                {
                    // The damage type selects the stab or slash settings. Any other type skips
                    // straight to the dismemberment step.
                    if (damager.damageModifierData.damageType == DamageType.Pierce)
                    {
                        if (ButterStab)
                        {
                            damager.penetrationDamper = StabDamper;
                            damager.penetrationHeldDamperIn = StabDamperHeldIn;
                            damager.penetrationHeldDamperOut = StabDamperHeldOut;
                        }

                        if (PierceableEverything)
                        {
                            foreach (DamageModifierData.Collision collision in damager.damageModifierData.collisions)
                            {
                                // Clearing first makes the list hold exactly the configured
                                // materials rather than a merge with the old ones.
                                collision.targetMaterialIds.Clear();
                                foreach (string material in PierceableMaterials)
                                    collision.targetMaterialIds.Add(material);
                            }
                        }
                    }
                    else if (damager.damageModifierData.damageType == DamageType.Slash)
                    {
                        if (ButterSlash)
                        {
                            damager.penetrationDamper = SlashDamper;
                            damager.penetrationHeldDamperIn = SlashDamperHeldIn;
                            damager.penetrationHeldDamperOut = SlashDamperHeldOut;
                        }

                        if (SlashableEverything)
                        {
                            foreach (DamageModifierData.Collision collision in damager.damageModifierData.collisions)
                            {
                                collision.targetMaterialIds.Clear();
                                foreach (string material in SlashableMaterials)
                                    collision.targetMaterialIds.Add(material);
                            }
                        }
                    }
                    if (damager.dismembermentAllowed)
                    {
                        if (ButteryDismember)
                        {
                            damager.dismembermentMinVelocity = DismemVelocityMin;
                            // The same angle limits go to every tier, whatever the tier's old
                            // values were.
                            foreach (DamagerData.Tier tier in damager.tiers)
                            {
                                tier.dismembermentMaxHorizontalAngle = DismemHorizontalRotation;
                                tier.dismembermentMaxVerticalAngle = DismemVerticalRotation;
                            }
                        }
                    }
                }
            }
            // Runs only after all damager edits are done.
            Catalog.Refresh();

            // The postfix reads these static values at each Item.Load, so items loaded before this
            // point do not get the component.
            ItemPatch.ConstantPierce = ConstantPierce;
            ItemPatch.ConstantPierceForce = ConstantPierceForce;
            // Without this check, loading the module again would run PatchAll a second time. Each
            // item would then get two components and twice the push.
            if (!Harmony.HasAnyPatches("ButterStabsPatch"))
                new Harmony("ButterStabsPatch").PatchAll();
            return base.OnLoadCoroutine();
        }
    }

    class ConstantPierceMono : MonoBehaviour
    {
        public Item Item;
        public float ConstantPierceForce;
        public void Awake()
        {
            // Update depends on this cached Item, so the component must sit on an object that has
            // one.
            Item = GetComponent<Item>();
        }
        public void Setup(float constantPierceForce)
        {
            ConstantPierceForce = constantPierceForce;
        }

        public void Update()
        {
            // Pushes along flyDirRef's forward axis when set, and otherwise along the item's local
            // right axis.
            if (Item.isPenetrating && !Item.isGripped)
            {
                if(Item.flyDirRef != null)
                    Item.rb.AddForce(Item.flyDirRef.forward * ConstantPierceForce);
                else
                    Item.rb.AddForce(Item.transform.right * ConstantPierceForce);
            }
        }
    }


    [HarmonyPatch(typeof(Item), "Load")]
    public class ItemPatch{

        public static bool ConstantPierce;
        public static float ConstantPierceForce;
        [HarmonyPostfix]
        public static void Postfix(Item __instance)
        {
            // A new component is added on each Load call for the instance.
            if (ConstantPierce)
                __instance.gameObject.AddComponent<ConstantPierceMono>().Setup(ConstantPierceForce);
        }

    }

}
