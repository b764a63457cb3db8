using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The tiled sprite mesh and the engine and tween rules the jobs rest on.</summary>
public class EngineRulesTests : GameTest
{
    [Fact]
    public void ATiledSpriteBuildsOneQuadATileFromItsGrid()
    {
        // The right half of a 128 x 64 texture: one unit square at 64 pixels a unit, pivot in the middle.
        Sprite sprite = Sprite.Create(new Texture2D(128, 64), new Rect(64f, 0f, 64f, 64f), new Vector2(0.5f, 0.5f), 64f);
        GameObject go = new GameObject("Ground");
        // Three columns 1.5 apart, each tile 1 high.
        TiledSprite tiled = Build<TiledSprite>(go, ("_sprite", sprite), ("_column", 3), ("_tileWidth", 1.5f), ("_tileHeight", 1f));
        Engine.Step();

        Mesh mesh = go.GetComponent<MeshFilter>().sharedMesh;
        // 3 tiles give 4 corners each (12 vertices) and two triangles each (18 indices).
        Assert.Equal(12, mesh.vertices.Length);
        Assert.Equal(18, mesh.triangles.Length);
        // Each tile is drawn as the sprite would be at its grid point (1.5 i, 0), the grid hanging
        // from the top-left pivot; corners bottom-left, top-left, bottom-right, top-right.
        Assert.Equal(new Vector3(2.5f, -0.5f, 0f), mesh.vertices[8]);
        // Tile 2's grid point is x = 3, so its corners run from 2.5 to 3.5.
        Assert.Equal(new Vector3(3.5f, 0.5f, 0f), mesh.vertices[11]);
        // The sprite is the right half of the texture, so u runs from 0.5 to 1.
        Assert.Equal(new Vector2(0.5f, 0f), mesh.uv[8]);
        Assert.Equal(new Vector2(1f, 1f), mesh.uv[11]);
        // Tile 2's two triangles share the edge between vertices 9 and 10.
        Assert.Equal(new[] { 8, 9, 10, 10, 9, 11 }, mesh.triangles[12..18]);

        // Two rows of one column give 2 tiles and 8 vertices. Vertex 4 is the second tile's
        // bottom-left, one tile height lower.
        tiled.Row = 2;
        tiled.Column = 1;
        Engine.Step();
        Assert.Equal(8, mesh.vertices.Length);
        Assert.Equal(new Vector3(-0.5f, -1.5f, 0f), mesh.vertices[4]);
    }

    [Fact]
    public void APoolHandsOutLiveCopiesOfItsPrefabAndReusesReturnedOnes()
    {
        GameObject prefab = Engine.CreatePrefab("DamageText");
        prefab.transform.position = new Vector3(1f, 2f, 0f);
        new GameObject("Label").transform.SetParent(prefab.transform, false);
        BasePool pool = new BasePool(prefab, 1);

        GameObject first = pool.GetObject();
        GameObject second = pool.GetObject();
        Assert.NotSame(prefab, first);
        Assert.NotSame(first, second);
        Assert.True(first.activeInHierarchy && second.activeInHierarchy);
        Assert.NotNull(second.transform.Find("Label"));
        // The copies are not parented under the prefab, which keeps only its own child.
        Assert.Equal(1, prefab.transform.childCount);

        pool.ReturnObject(first);
        Assert.False(first.activeSelf);
        Transform parent = new GameObject("Effects").transform;
        parent.position = new Vector3(10f, 0f, 0f);
        // The prefab's offset (1, 2, 0) lands relative to the parent at (10, 0, 0), giving (11, 2,
        // 0).
        GameObject reused = pool.GetObjectRelative(parent);
        Assert.Same(first, reused);
        Assert.True(reused.activeInHierarchy);
        Assert.Same(parent, reused.transform.parent);
        Assert.Equal(new Vector3(11f, 2f, 0f), reused.transform.position);

        // A copy still in use under a hidden parent is not free: the next one is a new copy.
        parent.gameObject.SetActive(false);
        Assert.NotSame(reused, pool.GetObjectRelative(parent));
        // Both copies now sit under the parent.
        Assert.Equal(2, parent.childCount);
    }

    [Fact]
    public void APreloadedConfigComesFromResourcesOnTheNextFrame()
    {
        bool loaded = false;
        SingletonScriptableObject<ShopConfig>.Preload("Configs/Shop", () => loaded = true);
        // The callback waits for a frame and is never called inside Preload.
        Assert.False(loaded);
        Engine.Step();
        Assert.True(loaded);

        ShopConfig config = SingletonScriptableObject<ShopConfig>.Instance;
        // These checks read the Configs/Shop asset as loaded, so they change with its data.
        BuyData tony = config.CostumeConfig.GetCharacterBuyData(PlayerType.Dlex);
        Assert.Equal(BuyType.IAP, tony.Type);
        Assert.Equal(ProductID.CharacterTony, tony.ProductID);
        Assert.NotNull(config.CostumeConfig.GetHeroConfig(PlayerType.Dlex));
        Assert.Null(config.CostumeConfig.GetHeroConfig(PlayerType.Alex));
        Assert.Equal(ProductID.GemPackage1, config.MiscConfig.GemPacks[0].BuyData.ProductID);
    }

    [Fact]
    public void ASingletonOutlivesASceneChangeAndDestroysItsDuplicate()
    {
        GameObject managerObject = new GameObject("Manager");
        Manager manager = managerObject.AddComponent<Manager>();
        GameObject sceneObject = new GameObject("Background");
        SceneManager.LoadScene("StageSelection");
        // One frame completes the load. The plain scene object goes with the old scene, while the
        // Manager survives.
        Engine.Step();
        Assert.Equal("StageSelection", SceneManager.GetActiveScene().name);
        Assert.True(sceneObject == null);
        Assert.True(manager != null);
        Assert.Same(manager, Manager.Instance);

        Manager duplicate = new GameObject("Manager").AddComponent<Manager>();
        // The second Manager is destroyed by its next frame, and Instance stays the first.
        Engine.Step();
        Assert.True(duplicate == null);
        Assert.True(manager != null);
        Assert.Same(manager, Manager.Instance);
    }

    [Fact]
    public void ACurrencyBarCountsUpToTheNewTotalAndEndsItsPulse()
    {
        GameObject go = new GameObject("CoinBar", typeof(RectTransform));
        go.AddComponent<Button>();
        Image background = Child("BG", go).AddComponent<Image>();
        Text text = Child("Text", go).AddComponent<Text>();
        CurrencyBar bar = Build<CurrencyBar>(go, ("_imgBarBG", background), ("_txtResource", text),
            ("_plusIcon", Child("Plus", go)), ("_addResourceTarget", text.transform));
        // Construct shows the amount at once, with no count.
        bar.Construct(100);
        Assert.Equal("100", text.text);

        bar.AddDirect(50);
        Assert.True(Engine.RunUntil(() => text.text != "100", 1f));
        // Mid-count the text lies strictly between the old and new totals, and the bar is scaled
        // by its pulse.
        Assert.InRange(int.Parse(text.text), 101, 149);
        Assert.NotEqual(Vector3.one, go.transform.localScale);

        // After one second the count and the pulse have ended and the background is transparent
        // again.
        Engine.RunFor(1f);
        Assert.Equal("150", text.text);
        Assert.Equal(Vector3.one, go.transform.localScale);
        Assert.Equal(0f, background.color.a, 3);
    }

    private static GameObject Child(string name, GameObject parent)
    {
        GameObject child = new GameObject(name, typeof(RectTransform));
        child.transform.SetParent(parent.transform, false);
        return child;
    }
}
