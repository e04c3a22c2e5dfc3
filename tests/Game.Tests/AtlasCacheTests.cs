using System;
using BelmeZa;
using BelmeZa.CommonInterface.RData;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The atlas / sprite cache (006): atlas textures and the sprites cut from them, shared by reference count.</summary>
public class AtlasCacheTests
{
    public enum ETestResolution { HD, SD }

    public class TestAtlas : AbstractAtlasIgloo<ETestResolution> { }

    /// <summary>The widget's concrete form (the game's own is not in the build): only the atlas it shows.</summary>
    public class TestSpriteRendererIgloo : AbstractSpriteRendererIgloo<TestAtlas>
    {
        public override TestAtlas Atlas { get; protected set; }
    }

    /// <summary>The UI image's concrete form over the same test atlas.</summary>
    public class TestImageIgloo : AbstractImageIgloo<TestAtlas>
    {
        public override TestAtlas Atlas { get; protected set; }
    }

    private static SpriteData Sprite(string aName, int aX, int aBorderLeft = 0, int aBorderRight = 0)
    {
        SpriteData data = new SpriteData { m_Name = aName };
        data.SetRect(aX, 0, 16, 16);
        data.SetBorder(aBorderLeft, 0, aBorderRight, 0);
        return data;
    }

    /// <summary>An HD atlas in Resources under Atlas/: its AtlasData and a 64x64 texture of the same name.</summary>
    private static TestAtlas MakeAtlas(string aName, out RData aAtlasRData)
    {
        string texGuid = "atlas-test-tex-" + aName, dataGuid = "atlas-test-data-" + aName;
        Texture2D texture = new Texture2D(64, 64) { name = aName };
        Resources.Register("Atlas/" + aName + "_tex", texture);
        RDataDictionary.AddValue(texGuid, new RDataValue("Atlas", aName + "_tex", typeof(Texture2D).AssemblyQualifiedName, RDataValueType.Resources));

        AtlasData data = ScriptableObject.CreateInstance<AtlasData>();
        data.name = aName;
        data.m_Texture = new RData(texGuid);
        data.m_Sprites.Add(Sprite("hero", 0));
        data.m_Sprites.Add(Sprite("villain", 16));
        data.m_Sprites.Add(Sprite("panel", 32, 2, 6));
        Resources.Register("Atlas/" + aName, data);
        RDataDictionary.AddValue(dataGuid, new RDataValue("Atlas", aName, typeof(AtlasData).AssemblyQualifiedName, RDataValueType.Resources));

        TestAtlas atlas = ScriptableObject.CreateInstance<TestAtlas>();
        atlas.name = aName;
        atlas.m_Resolutions.Add(ETestResolution.HD);
        aAtlasRData = new RData(dataGuid);
        atlas.m_AtlasDatas.Add(aAtlasRData);
        return atlas;
    }

    private static TestSpriteRendererIgloo MakeRenderer(TestAtlas aAtlas, string aSpriteName)
    {
        GameObject go = new GameObject("Renderer");
        go.AddComponent<SpriteRenderer>();
        TestSpriteRendererIgloo renderer = go.AddComponent<TestSpriteRendererIgloo>();
        renderer.SetAtlas(aAtlas);
        renderer.SpriteName = aSpriteName;
        return renderer;
    }

    private static Sprite Shown(TestSpriteRendererIgloo aRenderer)
    {
        return aRenderer.GetComponent<SpriteRenderer>().sprite;
    }

    private static bool ShowsAtlasSprite(TestSpriteRendererIgloo aRenderer)
    {
        Sprite sprite = Shown(aRenderer);
        return sprite != null && sprite.name.EndsWith("(from Atlas)");
    }

    [Fact]
    public void RenderersShareOneCachedSpriteThatIsReleasedWithTheLastUser()
    {
        EngineLoop.Reset();
        Assert.NotNull(AtlasMakerCacheManager.Instance);
        RData atlasRData;
        TestAtlas atlas = MakeAtlas("JobAtlas", out atlasRData);

        TestSpriteRendererIgloo first = MakeRenderer(atlas, "hero");
        TestSpriteRendererIgloo second = MakeRenderer(atlas, "hero");
        EngineLoop.Run(10, () => ShowsAtlasSprite(first) && ShowsAtlasSprite(second));

        Sprite hero = Shown(first);
        Assert.Equal("hero (from Atlas)", hero.name);
        Assert.Same(hero, Shown(second));
        Assert.Equal(new Rect(0, 0, 16, 16), hero.rect);
        Assert.Equal("JobAtlas", hero.texture.name);
        Assert.Equal(1, RDataDictionary.GetRDataInstanceCount(atlasRData));

        Object.Destroy(first.gameObject);
        EngineLoop.Step();
        Assert.False(hero == null);

        Object.Destroy(second.gameObject);
        EngineLoop.Step();
        Assert.True(hero == null);
        Assert.Equal(0, RDataDictionary.GetRDataInstanceCount(atlasRData));
    }

    [Fact]
    public void PinnedSpritesOutliveTheirUsersAndSwapsReleaseEverySkippedSprite()
    {
        EngineLoop.Reset();
        Assert.NotNull(AtlasMakerCacheManager.Instance);
        RData atlasRData;
        TestAtlas atlas = MakeAtlas("RulesAtlas", out atlasRData);

        TestSpriteRendererIgloo renderer = MakeRenderer(atlas, "hero");
        EngineLoop.Run(10, () => ShowsAtlasSprite(renderer));
        Sprite hero = Shown(renderer);

        // A pinned sprite stays cached with no user and is handed out again at once; the pins are
        // those of the manager now running, a new one having replaced the first.
        Object.DestroyImmediate(AtlasMakerCacheManager.Instance.gameObject);
        Assert.NotNull(AtlasMakerCacheManager.Instance);
        AtlasMakerCacheManager.CachePersistency.SetPersistent(atlas, "hero");
        Object.Destroy(renderer.gameObject);
        EngineLoop.Step();
        Assert.False(hero == null);
        Assert.Equal(0, RDataDictionary.GetRDataInstanceCount(atlasRData));

        renderer = MakeRenderer(atlas, "hero");
        EngineLoop.Run(10, () => ShowsAtlasSprite(renderer));
        Assert.Same(hero, Shown(renderer));

        // Unpinned, it goes when its user moves on; a sprite asked for and replaced before it
        // arrived is released as well.
        AtlasMakerCacheManager.CachePersistency.RemovePersistency(atlas, "hero");
        Assert.False(AtlasMakerCacheManager.CachePersistency.IsPersistent(atlas, "hero"));
        renderer.SpriteName = "villain";
        renderer.SpriteName = "panel";
        EngineLoop.Run(10, () => Shown(renderer).name == "panel (from Atlas)");
        Assert.True(hero == null);

        // A user going away in the middle of a swap releases the sprite it still shows.
        Sprite panel = Shown(renderer);
        renderer.SpriteName = "hero";
        Object.DestroyImmediate(renderer.gameObject);
        EngineLoop.Step();
        Assert.True(panel == null);
        Assert.Equal(0, RDataDictionary.GetRDataInstanceCount(atlasRData));
    }

    [Fact]
    public void SpriteNameSetBeforeTheAtlasOrAcrossAnAtlasSwapIsShownOnceTheAtlasLoads()
    {
        EngineLoop.Reset();
        Assert.NotNull(AtlasMakerCacheManager.Instance);
        RData atlasRData;
        TestAtlas atlas = MakeAtlas("LateAtlas", out atlasRData);

        // As a prefab comes in: the serialized name is there when the component is enabled, the
        // atlas is given afterwards.
        GameObject go = new GameObject("Renderer");
        go.SetActive(false);
        go.AddComponent<SpriteRenderer>();
        TestSpriteRendererIgloo renderer = go.AddComponent<TestSpriteRendererIgloo>();
        renderer.m_SpriteName = "hero";
        go.SetActive(true);
        renderer.SetAtlas(atlas);
        EngineLoop.Run(10, () => ShowsAtlasSprite(renderer));
        Assert.Equal("hero (from Atlas)", Shown(renderer).name);

        renderer.SetAtlas(null);
        Assert.False(ShowsAtlasSprite(renderer));
        renderer.SetAtlas(atlas);
        EngineLoop.Run(10, () => ShowsAtlasSprite(renderer));
        Assert.Equal("hero (from Atlas)", Shown(renderer).name);

        TestImageIgloo image = new GameObject("Image").AddComponent<TestImageIgloo>();
        image.ChangeAtlasAndSprite(atlas, "villain");
        EngineLoop.Run(10, () => image.sprite != null);
        image.SetAtlas(null);
        Assert.Null(image.sprite);
        image.SetAtlas(atlas);
        EngineLoop.Run(10, () => image.sprite != null);
        Assert.Equal("villain (from Atlas)", image.sprite?.name);
    }
}
