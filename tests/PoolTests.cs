/*
 * Covers pooled instances handed out by PoolManager and PoolingController, plus
 * SerializableDictionary's save and restore. Each test starts with a scene holding a PoolManager
 * and a Bullet prefab that carries PoolItem. Take gets an item through
 * PoolManager.Get().InstantiateItem, whose optional callback sees the item before it is returned.
 * The asserts set out the pool's rules: inactive hand-outs, IDs in order, release back under the
 * pool, growth past ten and timed release.
 */
using UnityEngine;
using Xunit;

public class PoolTests : EngineTest
{
    private readonly GameObject bullet = Engine.Prefab("Bullet");

    public PoolTests()
    {
        bullet.AddComponent<PoolItem>();
        Load("Pool", () => Make("PoolManager", null, null, typeof(PoolManager)));
    }

    private PoolItem Take(System.Action<PoolItem> setParams = null) =>
        PoolManager.Get().InstantiateItem(bullet, setParams).GetComponent<PoolItem>();

    [Fact]
    public void ThePoolHandsOutReusesGrowsAndAutoReleases()
    {
        bool wasInactive = false;
        // The callback runs while the item is still inactive, and the item is handed out inactive
        // as well.
        PoolItem first = Take(item => wasInactive = !item.gameObject.activeSelf);
        Assert.True(wasInactive && !first.gameObject.activeSelf);
        Assert.Equal(0, first.GetID());
        Assert.Equal("Pool of Bullet", first.transform.parent.name);
        Assert.NotNull(first.transform.parent.GetComponent<PoolingController>());
        Assert.Equal(1, Take().GetID());

        first.SetActive(true);
        // The item is detached first, so the next asserts show that release reparents it under the
        // pool as well as deactivating it.
        first.transform.parent = null;
        first.ReleaseItem();
        Assert.False(first.gameObject.activeSelf);
        Assert.Equal("Pool of Bullet", first.transform.parent.name);
        Assert.Same(first, Take());

        for (int id = 2; id < 10; id++) Assert.Equal(id, Take().GetID());
        // IDs 0 to 9 fill the first ten slots, with the released first item reused once. The
        // eleventh item gets ID 10, so the pool grows instead of failing.
        Assert.Equal(10, Take().GetID());

        PoolItem timed = Take(item => item.SetAutoReleaseTime(1));
        timed.SetActive(true);
        Engine.Run(0.9f);
        Assert.True(timed.gameObject.activeSelf);
        Engine.Run(0.2f);
        Assert.False(timed.gameObject.activeSelf);
        Assert.Same(timed, Take());
    }

    [Fact]
    public void ThePoolReportsWhatItLacks()
    {
        GameObject plain = Engine.Prefab("Plain");
        // A prefab without PoolItem throws on each request, not only on the first.
        Assert.Throws<UnityException>(() => PoolManager.Get().InstantiateItem(plain, null));
        Assert.Throws<UnityException>(() => PoolManager.Get().InstantiateItem(plain, null));

        PoolingController pool = Make("Tagged", null, "Bullets", typeof(PoolingController)).GetComponent<PoolingController>();
        pool.ItemPrefab = bullet.GetComponent<PoolItem>();
        pool.BuildPoolInEditor();
        Assert.Equal(10, pool.transform.children.Count);
        Assert.All(pool.transform.children, item => Assert.False(item.gameObject.activeSelf));

        PoolingController untagged = Make("Untagged", null, null, typeof(PoolingController)).GetComponent<PoolingController>();
        untagged.ItemPrefab = bullet.GetComponent<PoolItem>();
        // The untagged pool logs the no-tag error ten times, once for each slot it fails to fill.
        Assert.Equal(10, Output(untagged.BuildPoolInEditor).Split("Error: There is no tag for this PoolingController").Length - 1);
        // Once tagged, it builds over the empty slots.
        untagged.gameObject.tag = "Bullets";
        untagged.BuildPoolInEditor();
        Assert.Equal(10, untagged.transform.children.Count);

        Object.DestroyImmediate(GameObject.Find("PoolManager"));
        Assert.Null(PoolManager.Get());
        Assert.Contains("Missing PoolManager game object", Output(() => PoolManager.Get()));
    }

    [Fact]
    public void TheSerializableDictionaryRoundTripsAndKeepsTheLastOfARepeatedKey()
    {
        StringIntDictionary store = SerializableDictionary<string, int>.New<StringIntDictionary>();
        store.dictionary.Add("a", 1);
        store.dictionary.Add("b", 2);
        store.OnBeforeSerialize();
        store.dictionary = null;
        store.OnAfterDeserialize();
        Assert.Equal(new System.Collections.Generic.Dictionary<string, int> { ["a"] = 1, ["b"] = 2 }, store.dictionary);

        Engine.Set(store, "keys", new[] { "a", "a" });
        Engine.Set(store, "values", new[] { 1, 3 });
        store.OnAfterDeserialize();
        // With keys a, a and values 1, 3, the later pair overwrites the earlier one, leaving a
        // single entry with value 3.
        Assert.Equal(3, Assert.Single(store.dictionary).Value);
    }
}
