/*
 * Each test builds one damager with known values (held-in damper 9, minimum dismember velocity 9,
 * target material Flesh, two empty tiers). It puts that damager alone in the static Damager list,
 * runs the module's OnLoadCoroutine to the end and checks which fields changed. The last test
 * instead sends Update to stub items and reads the velocity they gain. xunit makes a new instance
 * for each test and calls Dispose after it, so patches made under the ButterStabsPatch id don't
 * carry over.
 */
using System;
using System.Collections;
using HarmonyLib;
using ThunderRoad;
using UnityEngine;
using Xunit;

// Catalog and ItemPatch are static: one class, whose tests xunit runs one at a time.
public class ButterStabsTests : IDisposable
{
    /// <summary>
    /// One flag switches every feature, and every number is distinct (stab dampers 1, 2, 3, slash
    /// dampers 4, 5, 6), so a value read back shows which setting it came from.
    /// </summary>
    static ButterStabs.ButterStabs Module(bool on) => new ButterStabs.ButterStabs
    {
        ConstantPierce = on, ConstantPierceForce = 2, ButterStab = on, PierceableEverything = on, ButterSlash = on, SlashableEverything = on, ButteryDismember = on,
        StabDamper = 1, StabDamperHeldIn = 2, StabDamperHeldOut = 3, SlashDamper = 4, SlashDamperHeldIn = 5, SlashDamperHeldOut = 6,
        PierceableMaterials = new[] { "Wood" }, SlashableMaterials = new[] { "Stone" },
        DismemVelocityMin = 7, DismemHorizontalRotation = 8, DismemVerticalRotation = 6
    };

    static DamagerData Load(ButterStabs.ButterStabs module, DamageType type, bool penetrationAllowed = true)
    {
        DamagerData damager = new DamagerData
        {
            penetrationAllowed = penetrationAllowed, dismembermentAllowed = true, penetrationHeldDamperIn = 9, dismembermentMinVelocity = 9,
            damageModifierData = new DamageModifierData { damageType = type, collisions = { new DamageModifierData.Collision { targetMaterialIds = { "Flesh" } } } },
            tiers = { new DamagerData.Tier(), new DamagerData.Tier() }
        };
        // Clearing first keeps damagers from earlier tests out of the shared static list, so only
        // this damager is edited.
        Catalog.GetDataList(Catalog.Category.Damager).Clear();
        Catalog.GetDataList(Catalog.Category.Damager).Add(damager);
        // Nothing runs coroutines here, so MoveNext is called until it returns false.
        IEnumerator load = module.OnLoadCoroutine();
        while (load.MoveNext())
        {
        }
        return damager;
    }

    public void Dispose()
    {
        new Harmony("ButterStabsPatch").UnpatchAll("ButterStabsPatch");
    }

    [Theory]
    [InlineData(DamageType.Pierce, 1, "Wood")]
    [InlineData(DamageType.Slash, 4, "Stone")]
    public void ButterDampersAndReplacedTargetsFollowTheDamageType(DamageType type, float damper, string material)
    {
        DamagerData damager = Load(Module(true), type);
        // Pierce expects (1, 2, 3) from the stab dampers and Slash expects (4, 5, 6) from the
        // slash dampers: damper, damper + 1, damper + 2.
        Assert.Equal((damper, damper + 1, damper + 2), (damager.penetrationDamper, damager.penetrationHeldDamperIn, damager.penetrationHeldDamperOut));
        Assert.Equal(new[] { material }, damager.damageModifierData.collisions[0].targetMaterialIds);
        // The damager's 9 becomes DismemVelocityMin 7 for either type.
        Assert.Equal(7, damager.dismembermentMinVelocity);
    }

    [Fact]
    public void ButteryDismemberSetsTheMinVelocityAndEveryTiersAngles()
    {
        DamagerData damager = Load(Module(true), DamageType.Blunt);
        // For Blunt the held-in damper stays 9, not 2 or 5, yet the minimum velocity still becomes
        // 7.
        Assert.Equal((7f, 9f), (damager.dismembermentMinVelocity, damager.penetrationHeldDamperIn));
        Assert.All(damager.tiers, tier => Assert.Equal((8f, 6f), (tier.dismembermentMaxHorizontalAngle, tier.dismembermentMaxVerticalAngle)));
    }

    [Theory]
    [InlineData(true, false)]
    [InlineData(false, true)]
    public void ADamagerThatCannotPenetrateOrWhoseFeatureIsOffIsLeftAlone(bool on, bool penetrationAllowed)
    {
        // Covers every damage type in both cases: features on but penetration not allowed, and
        // penetration allowed but features off. In each case 9, 9, a tier angle of 0 and Flesh
        // must be unchanged.
        foreach (DamageType type in Enum.GetValues<DamageType>())
        {
            DamagerData damager = Load(Module(on), type, penetrationAllowed);
            Assert.Equal((9f, 9f, 0f), (damager.penetrationHeldDamperIn, damager.dismembermentMinVelocity, damager.tiers[1].dismembermentMaxVerticalAngle));
            Assert.Equal(new[] { "Flesh" }, damager.damageModifierData.collisions[0].targetMaterialIds);
        }
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void ConstantPiercePushesEmbeddedFreeItemsAlongTheirFlyDirectionEachFrame(bool on)
    {
        Load(Module(on), DamageType.Pierce);
        // The module loads twice. The expected 4 on a unit direction over two frames matches one
        // push of ConstantPierceForce 2 per frame.
        Load(Module(on), DamageType.Pierce);
        Item[] items = new Item[4];
        for (int i = 0; i < 4; i++)
        {
            items[i] = new GameObject().AddComponent<Item>();
            items[i].Load();
            // Items 0 to 2 are penetrating; item 3 is not.
            items[i].isPenetrating = i < 3;
        }
        // Item 0 gets its direction from flyDirRef, (0, 1, 0). Item 1 has no flyDirRef and its
        // transform's right set to (0, 0, 1). Item 2 is gripped.
        items[0].flyDirRef = new Transform { forward = new Vector3 { y = 1 } };
        items[1].transform.right = new Vector3 { z = 1 };
        items[2].isGripped = true;
        for (int frame = 0; frame < 2; frame++)
            foreach (Item item in items)
                item.gameObject.SendMessage("Update");
        Vector3 none = default;
        // With the feature on, item 0 reaches (0, 4, 0) and item 1 reaches (0, 0, 4), while
        // gripped item 2 and non-penetrating item 3 stay at zero. With it off, all four stay at
        // zero.
        Assert.Equal(new[] { on ? new Vector3 { y = 4 } : none, on ? new Vector3 { z = 4 } : none, none, none }, Array.ConvertAll(items, item => item.rb.velocity));
    }
}
