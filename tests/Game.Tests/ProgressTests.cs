/*
 * Builds the prefabs that the stage selection scene opens when stars raise the player level, then
 * checks the level-up chain and the new-character advert. BuildPrefabs extends the base set. Fill
 * walks each component's serialized fields by reflection and gives every empty GameObject,
 * Transform or Component reference a child object, so popups run without any scene assets. The
 * level test seeds a save, launches, raises stars through PCInfo.AddStar and reads private popup
 * fields to follow each level's counting and closing. The two advert tests differ only in whether
 * a newly unlocked stage is seeded.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Base of the progress tests: the stage selection scene (StageSelectionSceneTest) with the popups, effects
/// and flying icons these jobs open, each prefab holding the references its components read.
/// </summary>
public abstract class ProgressSceneTest : StageSelectionSceneTest
{
    protected override void BuildPrefabs()
    {
        // The base prefabs are registered first, and the lines below add to that set.
        base.BuildPrefabs();
        SetPrefab("_keyPlusObj", Prefab("KeyPlus", typeof(Image)));
        SetPrefab("_repeatBG", Filled("RepeatBG", typeof(RepeatBackground), typeof(CanvasGroup)));
        SetPrefab("_overLayUI", Filled("OverlayUI", typeof(OverlayUI)));
        SetPrefab("_effectOpenChest", Filled("EffectOpenChest", typeof(EffectOpenChest), typeof(Animator)));
        // The chest effect is stored on the EffectFactory singleton instead of going through
        // SetPrefab.
        SetField(SingletonScriptableObject<EffectFactory>.Instance, "_fxOpenChest", Prefab("FxOpenChest"));
        GameObject levelUp = Filled("LevelUpPopup", typeof(LevelUpPopup2));
        // The bonus-coin row that Fill created gets a CanvasGroup, the same as the stats row
        // prefab built below.
        GetField<LevelUpStats>(levelUp.GetComponent<LevelUpPopup2>(), "_bonusCoin").gameObject.AddComponent<CanvasGroup>();
        Node("SkillIcon", GetField<GameObject>(levelUp.GetComponent<LevelUpPopup2>(), "_unlockedRoot").transform, typeof(Image));
        Transform statsRoot = GetField<Transform>(levelUp.GetComponent<LevelUpPopup2>(), "_root");
        // Three Row children are placed under _root, where the popup's stat rows are attached.
        for (int i = 0; i < 3; i++)
        {
            Node("Row", statsRoot);
        }
        SetPrefab("_levelUpPopup", levelUp);
        GameObject statsRow = Filled("LevelUpStats", typeof(LevelUpStats), typeof(CanvasGroup));
        // Starting the plus label at x 60 gives its slide a known origin, since the test expects x
        // 30 afterwards.
        GetField<Text>(statsRow.GetComponent<LevelUpStats>(), "_txtPlus").transform.localPosition = new Vector3(60f, 0f, 0f);
        SetPrefab("_levelUpStats", statsRow);
        // Every inspector stats entry in the shop config gets an icon prefab, not just the first.
        foreach (ShopInspectorStatsData stats in GetField<ShopInspectorStatsData[]>(SingletonScriptableObject<ShopConfig>.Instance, "_inspectorStatsDatas"))
        {
            SetField(stats, "_icon", Prefab("StatsIcon"));
        }
        GameObject settings = Filled("SettingsPopup", typeof(SettingsPopup));
        // The music button and the sound button each get an Image and their own toggle component,
        // added to the object that Fill created for that field.
        foreach ((string field, Type toggle) in new[] { ("_btnMusic", typeof(ToggleMusic)), ("_btnSound", typeof(ToggleSound)) })
        {
            GameObject button = GetField<Button>(settings.GetComponent<SettingsPopup>(), field).gameObject;
            button.AddComponent<Image>();
            button.AddComponent(toggle);
        }
        SetPrefab("_settingsPopup", settings);
        SetPrefab("_advertNewCharacterPopup", Filled("AdvertNewCharacterPopup", typeof(AdvertNewCharacterPopup)));
    }

    /// <summary>A prefab holding the components, each serialized reference filled (see Fill).</summary>
    protected static GameObject Filled(string name, params Type[] components)
    {
        GameObject prefab = Prefab(name, components);
        // Every listed type is filled, built-in ones included. For a type such as Animator,
        // MonoBehaviour never appears in its base chain, so Fill's walk runs to the end of the
        // chain.
        foreach (Type type in components)
        {
            Fill(prefab.GetComponent(type));
        }
        return prefab;
    }

    /// <summary>
    /// Gives every empty serialized reference of the component (objects, transforms, components,
    /// arrays of them) a child object that holds it, as a prefab or scene has them; the children's
    /// own project components are filled the same way.
    /// </summary>
    protected static Component Fill(Component component, int depth = 0)
    {
        // The walk goes from the concrete type up to, but not including, MonoBehaviour.
        // DeclaredOnly shows each field once at the class that declares it, which also reaches
        // private fields of base classes.
        for (Type type = component.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                // Fields that Unity would not serialize are skipped: non-public fields without
                // SerializeField. Fields that already hold a value are skipped too, so references
                // set earlier are kept. An empty array is not null, so it is left as it is.
                if ((!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null) || field.GetValue(component) != null)
                {
                    continue;
                }
                // For an array field, the element type decides whether and how the field is
                // filled.
                Type fieldType = field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType;
                // Only GameObject and concrete Component types are filled. Value types, strings
                // and abstract component types are left empty.
                if (fieldType != typeof(GameObject) && (!typeof(Component).IsAssignableFrom(fieldType) || fieldType.IsAbstract))
                {
                    continue;
                }
                // The child is named after the field and carries a RectTransform so that UI
                // components fit on it.
                GameObject child = new GameObject(field.Name, typeof(RectTransform));
                child.transform.SetParent(component.transform, false);
                object value = child;
                // A Transform field gets the child's transform. A RectTransform field is met by
                // the same object, because the child was created with one.
                if (typeof(Transform).IsAssignableFrom(fieldType))
                {
                    value = child.transform;
                }
                else if (fieldType != typeof(GameObject))
                {
                    value = child.AddComponent(fieldType);
                    if (value is Image image)
                    {
                        // Each Image created here gets a sprite, so it does not start with none.
                        image.sprite = new Sprite();
                    }
                    // Only the project's own components are filled further, and depth caps the
                    // chain. Calls start at 0 and recurse while depth is below 3, so components
                    // reached at depth 3 get their fields filled, but nothing they create is
                    // filled in turn. A type that refers to itself therefore cannot recurse
                    // without end.
                    if (depth < 3 && fieldType.Assembly == typeof(StageSelection).Assembly)
                    {
                        Fill((Component)value, depth + 1);
                    }
                }
                if (field.FieldType.IsArray)
                {
                    // An array field gets a one-element array holding the single child value.
                    Array array = Array.CreateInstance(fieldType, 1);
                    array.SetValue(value, 0);
                    value = array;
                }
                field.SetValue(component, value);
            }
        }
        return component;
    }
}

/// <summary>Stars raise the player level, with a popup and a bonus per level; the new-character advert, once.</summary>
public class ProgressTests : ProgressSceneTest
{
    [Fact]
    public void StarsRaiseTheLevelShowingAPopupPerLevelAndPayingEachLevelsBonus()
    {
        Seed(2);
        Launch();
        PlayerLevelConfig config = SingletonScriptableObject<PlayerLevelConfig>.Instance;
        int coin = GamePrefs.Coin;

        // One star more than TotalStarToLevelUp(2) crosses two levels in a single call and leaves
        // 1 star over. Each level reached pays its own GetBonus, so coins rise by the bonus of
        // level 2 plus that of level 3.
        PCInfo.AddStar(PCInfo.TotalStarToLevelUp(2) + 1);

        Assert.Equal(3, GamePrefs.PlayerLevel);
        Assert.Equal(1, GamePrefs.Star);
        Assert.Equal(coin + config.GetBonus(2) + config.GetBonus(3), GamePrefs.Coin);
        // One popup per level is expected, with level 2 before level 3.
        ClosePopups(2, 3);
        // The first Text of the experience bar shows the spare star over the stars needed for the
        // next level.
        Assert.Equal(string.Format("1/{0}", PCInfo.ExpToNextLevel()), StageSelection.Instance.GetComponentInChildren<ExpBar>().GetComponentsInChildren<Text>()[0].text);

        // A second level-up in the same visit shows its popup and pays its bonus too.
        coin = GamePrefs.Coin;
        // Without an argument, the call adds exactly enough stars for one more level, so only
        // level 4's bonus is paid.
        PCInfo.AddStar(PCInfo.TotalStarToLevelUp());
        Assert.Equal(4, GamePrefs.PlayerLevel);
        Assert.Equal(coin + config.GetBonus(4), GamePrefs.Coin);
        ClosePopups(4, 4);

        // Each stat row counts up to the previous level's value, and its plus label slides 30 left onto
        // it after the row's delay, leaving the new level's value: the HP row first, damage last.
        void ClosePopups(int first, int last)
        {
            for (int level = first; level <= last; level++)
            {
                // Only one popup exists at a time, and its level text names the level this pass
                // expects, so popups queue from the lowest level upwards.
                LevelUpPopup2 popup = UnityEngine.Object.FindObjectOfType<LevelUpPopup2>();
                Assert.Equal(level.ToString(), GetField<Text>(popup, "_txtLevel").text);
                // Four seconds lets the count-up finish. The HP row still shows the previous
                // level's value at that point.
                Engine.RunFor(4f);
                var rows = GetField<System.Collections.Generic.List<LevelUpStats>>(popup, "_stats");
                Assert.Equal(config.GetHP(level - 1).ToString(), GetField<Text>(rows[0], "_txtBase").text);
                // The first Close does not close the popup. It starts the stat update, and half a
                // second in, the last row's plus label is already visible.
                popup.Close();
                Engine.RunFor(0.5f);
                Assert.True(GetField<Text>(rows[rows.Count - 1], "_txtPlus").color.a > 0f);
                Engine.RunFor(0.5f);
                Assert.Equal(config.GetHP(level).ToString(), GetField<Text>(rows[0], "_txtBase").text);
                Assert.Equal(config.GetDamage(level).ToString(), GetField<Text>(rows[rows.Count - 1], "_txtBase").text);
                // The 3 is the number of decimal places compared, not an offset.
                Assert.Equal(30f, GetField<Text>(rows[0], "_txtPlus").transform.localPosition.x, 3);
                // The second Close removes the popup. The == null check uses Unity's equality for
                // a destroyed object.
                popup.Close();
                Engine.RunFor(1f);
                Assert.True(popup == null);
            }
            // After the last level no popup is left, and neither is the RepeatBackground shown
            // behind the popups.
            Assert.Null(UnityEngine.Object.FindObjectOfType<LevelUpPopup2>());
            Assert.Null(UnityEngine.Object.FindObjectOfType<RepeatBackground>());
        }
    }

    [Fact]
    public void AReturningPlayerIsShownTheNewCharacterAdvertOnTheStageSelection()
    {
        // With the advert flag false before launch, the stage selection shows the advert and the
        // flag stays false.
        Seed(2, () => GamePrefs.AdvertNewCharacter = false);
        Launch();

        Assert.NotNull(UnityEngine.Object.FindObjectOfType<AdvertNewCharacterPopup>());
        Assert.False(GamePrefs.AdvertNewCharacter);
    }

    [Fact]
    public void APlayerWhoJustUnlockedStageTwoSkipsTheAdvertForGood()
    {
        // When stage 2 of zone 1 is recorded as newly unlocked, no advert appears and the flag is
        // set true instead.
        Seed(2, () =>
        {
            GamePrefs.AdvertNewCharacter = false;
            GamePrefs.SetNewUnlockStage(1, 2);
        });
        Launch();

        Assert.Null(UnityEngine.Object.FindObjectOfType<AdvertNewCharacterPopup>());
        Assert.True(GamePrefs.AdvertNewCharacter);
    }
}
