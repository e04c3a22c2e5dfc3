/*
 * A Unity view with eight buttons and a server-name label that forwards each button click to its
 * controller and displays text and state it is given. RegisterEvents attaches one controller
 * handler per button and UnregisterEvents detaches the same eight. OnStart colours the
 * detailed-logs button from the current LogCategory flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class ServerSelectorView : ModelLessView<ServerSelectorController>
{
#pragma warning disable CS0108 // Member hides inherited member; missing new keyword
    public ButtonIgloo PlayButton;
    public ButtonIgloo ChangeServerButton;
    public Text ServerNameLabel;
    public ButtonIgloo ToggleDetailedLogsButton;
    public ButtonIgloo ChangeLanguageButton;
    public ButtonIgloo ClearAssetBundlesButton;
    public ButtonIgloo ClearTemplatesButton;
    public ButtonIgloo ClearSaveStatesButton;
    public ButtonIgloo ClearUserSettingsButton;
#pragma warning restore CS0108 // Member hides inherited member; missing new keyword

    protected override void Destroy()
    {
    }

    protected override void Localize()
    {
    }

    protected override void OnStart()
    {
        // The colour is only set here and whenever UpdateDetailedLogsButtonColor is called again;
        // it does not follow later changes to the flag by itself.
        UpdateDetailedLogsButtonColor();
    }

    public void UpdateServerNameLabelText(string aText)
    {
        ServerNameLabel.text = aText;
    }

    public void UpdateLanguageLabelText(string aLanguageText)
    {
        ChangeLanguageButton.SetLabelText(aLanguageText);
    }

    public void UpdateDetailedLogsButtonColor()
    {
        // Green means detailed logs are on and red means off, with a darker shade while pressed.
        // Colour fields not set in the initializer keep their default of transparent black, and
        // fadeDuration stays 0.
        ColorBlock colorBlock;
        if (LogCategory.IsDetailedLogs)
        {
            colorBlock = new ColorBlock
            {
                normalColor = Color.green,
                highlightedColor = Color.green,
                pressedColor = new Color32(0, 150, 0, 255),
                colorMultiplier = 1f
            };
        }
        else
        {
            colorBlock = new ColorBlock
            {
                normalColor = Color.red,
                highlightedColor = Color.red,
                pressedColor = new Color32(150, 0, 0, 255),
                colorMultiplier = 1f
            };
        }
        // ColorBlock is a struct, so the whole block is assigned back for the button to pick up
        // the change.
        ToggleDetailedLogsButton.colors = colorBlock;
    }

    protected override void RegisterEvents()
    {
        // Each method group creates a new delegate, but RemoveListener matches on target and
        // method. Removal therefore only works if Controller is the same instance when
        // UnregisterEvents runs.
        PlayButton.onClick.AddListener(Controller.OnPlayButtonClicked);
        ChangeServerButton.onClick.AddListener(Controller.OnChangeServerButtonClicked);
        ToggleDetailedLogsButton.onClick.AddListener(Controller.OnToggleDetailedLogsButtonClicked);
        ChangeLanguageButton.onClick.AddListener(Controller.OnChangeLanguageButtonClicked);
        ClearAssetBundlesButton.onClick.AddListener(Controller.OnClearAssetBundlesButtonClicked);
        ClearTemplatesButton.onClick.AddListener(Controller.OnClearTemplatesButtonClicked);
        ClearSaveStatesButton.onClick.AddListener(Controller.OnClearSaveStatesButtonClicked);
        ClearUserSettingsButton.onClick.AddListener(Controller.OnClearSettingsButtonClicked);
    }

    protected override void UnregisterEvents()
    {
        // Mirrors RegisterEvents handler for handler, so a button left out here would keep its
        // listener.
        PlayButton.onClick.RemoveListener(Controller.OnPlayButtonClicked);
        ChangeServerButton.onClick.RemoveListener(Controller.OnChangeServerButtonClicked);
        ToggleDetailedLogsButton.onClick.RemoveListener(Controller.OnToggleDetailedLogsButtonClicked);
        ChangeLanguageButton.onClick.RemoveListener(Controller.OnChangeLanguageButtonClicked);
        ClearAssetBundlesButton.onClick.RemoveListener(Controller.OnClearAssetBundlesButtonClicked);
        ClearTemplatesButton.onClick.RemoveListener(Controller.OnClearTemplatesButtonClicked);
        ClearSaveStatesButton.onClick.RemoveListener(Controller.OnClearSaveStatesButtonClicked);
        ClearUserSettingsButton.onClick.RemoveListener(Controller.OnClearSettingsButtonClicked);
    }
}
