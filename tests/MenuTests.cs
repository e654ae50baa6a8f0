/*
 * Checks a menu built from a prefab of MenuItem entries. A TestMenu subclass records item clicks
 * instead of acting on them. ItemPrefab wires one item with a 20 pt label, a 1.5 magnification and
 * a 0.2 s grow time. The tests load a scene with the menu, step time with Engine.Run and call the
 * pointer and selection handlers by hand, following the fade-in, clicks, closing, and the item's
 * grow and shrink.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class MenuTests : EngineTest
{
    public class TestMenu : MenuController
    {
        /// <summary>
        /// Each OnItemClick index is appended, so both the order and any duplicates stay visible to
        /// the asserts.
        /// </summary>
        public readonly List<int> clicks = new List<int>();
        public override void OnItemClick(int index) => clicks.Add(index);
    }

    private static GameObject ItemPrefab()
    {
        GameObject prefab = Engine.Prefab("Item");
        MenuItem item = prefab.AddComponent<MenuItem>();
        Engine.Set(prefab.AddComponent<TextMeshProUGUI>(), "fontSize", 20f);
        Engine.Set(item, "label", prefab.GetComponent<TextMeshProUGUI>());
        Engine.Set(item, "btn", prefab.GetComponent<Button>());
        Engine.Set(item, "btnRenderer", prefab.AddComponent<CanvasRenderer>());
        Engine.Set(item, "magnification", 1.5f);
        Engine.Set(item, "magnificationDuration", 0.2f);
        return prefab;
    }

    [Fact]
    public void TheMenuBuildsFadesInTakesClicksAndCloses()
    {
        int started = 0;
        GameObject prefab = ItemPrefab();
        Load("Menu", () =>
        {
            GameObject menu = Make("Menu", null, null, typeof(TestMenu));
            Engine.Set(menu.GetComponent<TestMenu>(), "btnTitles", new List<string> { "Play", "Quit" });
            Engine.Set(menu.GetComponent<TestMenu>(), "itemPrefab", prefab.GetComponent<MenuItem>());
            Engine.Set(menu.GetComponent<TestMenu>(), "btnContainer", Make("Buttons", menu, null).transform);
            Engine.Set(menu.GetComponent<TestMenu>(), "fadeInOutDuration", 0.5f);
            menu.GetComponent<TestMenu>().startCompletion = () => started++;
        });
        TestMenu testMenu = GameObject.Find("Menu").GetComponent<TestMenu>();
        MenuItem[] items = GameObject.Find("Buttons").GetComponentsInChildren<MenuItem>();
        Assert.Equal(new[] { "Play", "Quit" }, System.Array.ConvertAll(items, i => i.GetComponent<TextMeshProUGUI>().text));
        Assert.NotSame(items[0].GetComponent<Button>(), items[1].GetComponent<Button>());

        // This click comes 0.2 s into the 0.5 s fade-in, so it must be dropped and the start
        // callback must not have run yet.
        Engine.Run(0.2f);
        items[1].GetComponent<Button>().OnPointerClick(new PointerEventData());
        Assert.Empty(testMenu.clicks);
        Assert.Equal(0, started);

        // Time is now 0.6 s, past the fade-in: every renderer is opaque and startCompletion has
        // run exactly once.
        Engine.Run(0.4f);
        Assert.All(testMenu.gameObject.GetComponentsInChildren<CanvasRenderer>(), r => Assert.Equal(1, r.GetAlpha()));
        Assert.Equal(1, started);
        items[1].GetComponent<Button>().OnPointerClick(new PointerEventData());
        Assert.Equal(new[] { 1 }, testMenu.clicks);

        int closed = 0;
        testMenu.OnClose(() => closed++);
        Engine.Run(0.6f);
        Assert.Equal(0, items[0].GetAlpha());
        // The == operator is used rather than Assert.Null, as Unity reports a destroyed object as
        // equal to null.
        Assert.True(testMenu == null);
        Assert.Equal(1, closed);
    }

    [Fact]
    public void AMenuWithoutPrefabLogsAnError()
    {
        string output = Output(() => Load("Menu", () => Make("Menu", null, null, typeof(TestMenu))));
        Assert.Contains("Error: Missing prefab", output);
    }

    [Fact]
    public void AnItemGrowsOnEnterAndShrinksOnExitUnlessSelected()
    {
        GameObject prefab = ItemPrefab();
        Load("Menu", () => { });
        MenuItem item = Object.Instantiate(prefab).GetComponent<MenuItem>();
        TextMeshProUGUI label = item.GetComponent<TextMeshProUGUI>();

        item.OnPointerEnter(new PointerEventData());
        Engine.Run(0.3f);
        // The label grows from 20 to 20 × 1.5 = 30 over 0.2 s; the 0.3 s run leaves a margin past
        // the end of the grow.
        Assert.Equal(30, label.fontSize);
        item.OnPointerExit(new PointerEventData());
        Engine.Run(0.3f);
        Assert.Equal(20, label.fontSize);

        item.OnPointerEnter(new PointerEventData());
        item.OnSelect(new BaseEventData());
        Engine.Run(0.3f);
        item.OnPointerExit(new PointerEventData());
        Engine.Run(0.3f);
        // Selection holds the enlarged size even after the pointer leaves; only OnDeselect shrinks
        // the label back to 20.
        Assert.Equal(30, label.fontSize);
        item.OnDeselect(new BaseEventData());
        Engine.Run(0.3f);
        Assert.Equal(20, label.fontSize);
    }
}
