// The start's part in the convention's tutorials and dialogs (stand-in for the engine's player): not the game's code.
// It builds what the convention scene and the tutorial assets would hold: blanks with the game's components, the
// ids a prefab's author gives, and a stand-in for the designers' first scripted tutorial.
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Reflection;
using Allalor.ConMan.Tutorial;
using UnityEngine;
using Object = UnityEngine.Object;

public static partial class GameBoot
{
    /// <summary>The unique id the showdown HUD's feed button carries for the tutorials (the other buttons keep 0).</summary>
    public const int TutorialFeedButtonId = 10;

    /// <summary>The identifier of the tutorials' pointer target on the showdown HUD's hype gauge.</summary>
    public const string TutorialHypeGaugePointable = "HudShowdown.HypeGauge";

    /// <summary>
    /// The convention scene's parts of this area: the convention blocker under the main camera (a box collider
    /// around the camera, off until a tutorial or a dialog turns it on, so that the camera's rays meet it before
    /// the floor), and the convention's own feed account on the convention object.
    /// </summary>
    private static void BuildConventionParts(GameObject aConvention)
    {
        GameObject account = new GameObject("ConventionTweetAccount");
        account.transform.SetParent(aConvention.transform, false);
        account.AddComponent<ConventionTweetAccount>();
        GameObject blocker = new GameObject("ConventionBlocker");
        blocker.transform.SetParent(Camera.main.transform, false);
        blocker.AddComponent<BoxCollider>().size = new Vector3(10, 10, 10);
        blocker.AddComponent<ConventionBlocker>();
    }

    /// <summary>
    /// What the tutorials find on the screens (the showdown HUD's feed button by its unique id, its hype gauge as
    /// a pointer target of tutorial 1), the console's blocker image, the asset "Tutorials/Tutorial1", the characters' clips (dialogs).
    /// </summary>
    private static void BuildTutorialAssets()
    {
        ShowdownHUDView showdown = Resources.Load<GameObject>("Screens/HudShowdown")?.GetComponent<ShowdownHUDView>();
        if (showdown != null)
        {
            ((ButtonIgloo)Field(showdown, "m_TweeterFeedButton")).UniqueId = TutorialFeedButtonId;
            TutorialPointable pointable = ((Component)Field(showdown, "m_HypeGauge")).gameObject.AddComponent<TutorialPointable>();
            pointable.Identifier = TutorialHypeGaugePointable;
            pointable.TutorialReferenceId = 1;
        }
        // The tutorial console's blocker: an image over the screen, hidden until a step exposes an object.
        TutorialScreenController console = Resources.Load<GameObject>("Screens/TutorialConsole")?.GetComponent<TutorialScreenController>();
        if (console != null)
        {
            console.Blocker.AddComponent<ImageIgloo>();
            console.Blocker.SetActive(false);
            // The objects a step exposes go onto the console's own canvas.
            console.TutorialCanvas = console.GetComponent<Canvas>();
        }
        Register("Tutorials", "Tutorial1", BuildFirstTutorial());
        // The character clips the dialog screen shows, one per character template at its asset path.
        string templates = Server.ContentFolder == null ? null : Path.Combine(Server.ContentFolder, "versionables", "templates", "V1");
        if (templates != null && Directory.Exists(templates))
            foreach (string file in Directory.GetFiles(templates, "Character*.json"))
                using (JsonDocument character = JsonDocument.Parse(File.ReadAllText(file)))
                    if (character.RootElement.TryGetProperty("assetPath", out JsonElement path) && character.RootElement.TryGetProperty("assetName", out JsonElement name))
                        Asset(path.GetString(), name.GetString(), typeof(BelmeZa.MovieClipAsset));
    }

    private static string s_TutorialStep;

    /// <summary>Tells each step of a running tutorial once, when it is reached (the game logs none).</summary>
    private static void WatchTutorial()
    {
        TutorialModule tutorials = Object.FindObjectOfType<TutorialModule>();
        string step = tutorials != null && tutorials.IsTutorialActive()
            ? "tutorial " + tutorials.CurrentTutorialId + ", step " + tutorials.ScriptedTutorialAsset.CurrentStep.TutorialStepName : null;
        if (step != null && step != s_TutorialStep) Console.WriteLine("Player: " + step + ".");
        s_TutorialStep = step;
    }

    private static object Field(object aTarget, string aName)
    {
        return aTarget.GetType().GetField(aName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(aTarget);
    }

    /// <summary>
    /// Stand-in for the designers' asset of tutorial 1 (a ScriptableObject of steps and dependencies, data the
    /// build does not carry): one short script with a step of each kind. An attendant comes in (the HUD's buttons
    /// locked from here to the click), the camera goes to it, dialog 1 plays, the pointer shows the hype gauge,
    /// the player taps the feed button (the convention paused, the rest of the screen dimmed, a text shown), 100
    /// soft currency is given, and a second passes.
    /// </summary>
    private static ScriptedTutorial BuildFirstTutorial()
    {
        ScriptedTutorial tutorial = ScriptableObject.CreateInstance<ScriptedTutorial>();
        tutorial.name = "Tutorial1";
        tutorial.ReferenceIdentifier = 1;
        tutorial.mTutorialSteps = new[]
        {
            Step("Spawn", aStep => aStep.BlockAllButtons = true, Dependency<SpawnDependency>(d => { d.TypeToSpawn = SpawnDependency.ETutorialSpawnType.Attendant; d.TargetSpawnedElements = true; })),
            Step("Focus", aStep => aStep.BlockAllButtons = true, Dependency<CameraFocusDependency>(d => d.TargetType = ECameraFocusTargetType.TargetAttendant)),
            Step("Dialog", aStep => aStep.BlockAllButtons = true, Dependency<DialogDependency>(d => { d.StartDialogUponInitilization = true; d.DialogID = 1; })),
            Step("Point", aStep => aStep.BlockAllButtons = true, Dependency<PointObjectDependency>(d => d.Identifier = TutorialHypeGaugePointable)),
            Step("Click", aStep =>
            {
                aStep.BlockAllButtons = true;
                aStep.DisplayText = true;
                aStep.TTD_LocalizationID = new allalor.localization.driver.messaging.LocalizationId { sectionName = "Templates", stringGuid = "tutorial_01_tap_feed" };
            }, Dependency<ClickButtonDependency>(d => { d.ButtonUniqueId = TutorialFeedButtonId; d.IsButtonBlocker = true; d.IsConventionPause = true; })),
            Step("Reward", null, Dependency<GiveRewardDependency>(d => { d.RewardType = ERewardType.SoftCurrency; d.Amount = 100; })),
            Step("Timer", null, Dependency<TimeDelayDependency>(d => d.TimeDelay = 1)),
        }.ToList();
        return tutorial;
    }

    private static TutorialStep Step(string aName, Action<TutorialStep> aSet, params TutorialDependency[] aDependencies)
    {
        TutorialStep step = ScriptableObject.CreateInstance<TutorialStep>();
        step.name = step.TutorialStepName = aName;
        step.Dependencies = aDependencies.ToList();
        aSet?.Invoke(step);
        return step;
    }

    private static T Dependency<T>(Action<T> aSet) where T : TutorialDependency
    {
        T dependency = ScriptableObject.CreateInstance<T>();
        dependency.name = typeof(T).Name;
        aSet(dependency);
        return dependency;
    }
}
