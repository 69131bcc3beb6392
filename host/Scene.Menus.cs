// The menus' part of the scene (jobs 3-10): the pause menu's paging and its settings page, the
// dialogs, the messages and pop-ups, the favourites wheel, the cheat menu and the cloud sync panel.
using System.Collections.Generic;
using UnityEngine;
using F = SettingsMenuUIManager.ESettingFunction;

namespace Host
{
    public static partial class Scene
    {
        /// <summary>
        /// Builds the menu half of the UI from the GenericUIManager on ui. The pause menu prefab it
        /// names gets its input set and its pages hidden, and then each wiring step below works on
        /// parts that manager or ui already hold. Every later lookup that reaches into the pause
        /// menu passes true, so it still finds the pages once they are inactive.
        /// </summary>
        static partial void WireMenus(GameObject game, GameObject ui)
        {
            GenericUIManager manager = ui.GetComponent<GenericUIManager>();
            GameObject pause = (GameObject)Get(manager, "pauseMenuPrefab");
            // The pause menu listens at the low menu priority. The settings page gets that same
            // level, and the dialogs get P08_DialogMed.
            pause.GetComponent<MultiUI>().input.inputPriority = NBInputManager.EInputPriority.P04_MenuLow;
            // The pages are saved hidden: each wakes when the menu first shows it, once the pause
            // menu the pages ask for in Awake exists.
            foreach (GameObject page in (GameObject[])Get(pause.GetComponent<MultiUI>(), "menus"))
            {
                page.SetActive(false);
            }
            // Passing true makes GetComponentInChildren search inactive objects too. Without it,
            // the settings page would not be found, because the loop above has just deactivated
            // every page.
            WireSettings(pause.GetComponentInChildren<SettingsMenuUIManager>(true));
            WireDialog((GameObject)Get(manager, "m_cancelConfirmMenuPrefab"), true);
            WireDialog((GameObject)Get(manager, "m_confirmMenuPrefab"), false);
            WireMessages(manager, ui.GetComponentInChildren<MessagesTipsUIManager>(true));
            WireFavourites(manager, ui);
            WireCheatMenu(ui.GetComponent<CheatMenu>());
        }

        #region Settings page
        static void WireSettings(SettingsMenuUIManager settings)
        {
            // The settings page gets its own input component at the pause menu's priority, instead
            // of sharing the menu's input.
            Add<NBInput>(settings.gameObject).inputPriority = NBInputManager.EInputPriority.P04_MenuLow;
            SettingsMenuButton button = Prefab<SettingsMenuButton>("SettingsButton");
            // The key navigation lives on the prefab, so every button the page makes from it can
            // be stepped to with the keys or pad.
            Add<UIKeyNavigation>(button.gameObject);
            Set(settings, "m_buttonPrefab", button.gameObject);
            UIGrid grid = (UIGrid)Get(settings, "m_buttonGrid");
            // One button per line stacks the entries in a single column, 60 units apart. The third
            // entry, for example, sits 120 units below the first.
            grid.maxPerLine = 1;
            grid.cellHeight = 60f;

            // Nine triples make nine root entries. StatLog and TutorialLog pass a null method, so
            // clicking them calls nothing through these entries.
            Set(settings, "m_rootFunction", Functions(settings,
                F.SaveData, "_SETTINGS_SAVE_DATA", "OpenSaveDataSubMenu",
                F.ClousSave, "_SETTINGS_CLOUD_SAVE", "CloudSave",
                F.CloudLoad, "_SETTINGS_CLOUD_LOAD", "CloudLoad",
                F.Controls, "_SETTINGS_CONTROLS", "OpenControlsSubMenu",
                F.AudioSettings, "_SETTINGS_AUDIO", "AudioSettings",
                F.Language, "_SETTINGS_LANGUAGE", "OpenLanguageSubMenu",
                F.StatLog, "_SETTINGS_STAT_LOG", null,
                F.TutorialLog, "_SETTINGS_TUTORIAL_LOG", null,
                F.Quit, "_SETTINGS_QUIT", "SaveAndQuit"));
            Set(settings, "m_saveDataSubFunction", Functions(settings,
                F.ManualSave, "_SETTINGS_MANUAL_SAVE", "SaveData",
                F.DeleteSaveData, "_SETTINGS_DELETE_SAVE_DATA", "DeleteData"));
            // The controls sub-list holds a single entry, the vibration toggle.
            Set(settings, "m_conrolSubFunction", Functions(settings,
                F.VibrationControls, "_SETTINGS_VIBRATION", "ToggleVibration"));
            // Only the languages Assets/Resources/Localization.csv holds are offered.
            Set(settings, "m_languageSubFunction", Functions(settings,
                F.Language_Sub_En, "_SETTINGS_LANGUAGE_EN", "SwitchToEnglish",
                F.Language_Sub_Fr, "_SETTINGS_LANGUAGE_FR", "SwitchToFrench"));

            // The audio panel sits beside the list, its sliders one under the other.
            GameObject audio = (GameObject)Get(settings, "m_AudioRoot");
            // The audio panel sits 500 units to the right of the list.
            audio.transform.localPosition = new Vector3(500f, 0f, 0f);
            // Music sits at height 0 and SFX at -60, one 60-unit row below it, matching the list's
            // cell height.
            Set(settings, "m_AudioElements", new[]
            {
                Volume(audio, "Music", "_SETTINGS_MUSIC_VOLUME", SettingsMenuUIManager.AudioType.Music, 0f),
                Volume(audio, "SFX", "_SETTINGS_SFX_VOLUME", SettingsMenuUIManager.AudioType.SFX, -60f),
            });

            SceneFiller.Hold("CloudSyncUIManager.m_statPrefab", typeof(CloudSyncStat));
            CloudSyncUIManager cloud = Prefab<CloudSyncUIManager>("CloudSyncUI");
            // Each cloud panel takes the single button child under its root, wrapped in a
            // one-element array, so each panel offers exactly one button.
            Set(cloud, "m_saveButtons", new[] { Child((GameObject)Get(cloud, "m_saveRoot"), "CloudSaveButton") });
            Set(cloud, "m_loadButtons", new[] { Child((GameObject)Get(cloud, "m_loadRoot"), "CloudLoadButton") });
            // Behind the panels, the data being synced types away in ones and zeros.
            UILabel data = Add<UILabel>(Child(cloud.gameObject, "Data"));
            // The typing effect is pointed at the label on its own object, so the "Data" child
            // both holds and animates the text.
            Set(Add<UITypingEffectBinary>(data.gameObject), "m_uilabel", data);
            // The finished cloud panel prefab is handed to the settings page, which holds it as
            // its cloud sync panel.
            Set(settings, "m_cloudSyncUIPrefab", cloud.gameObject);
        }

        /// <summary>Settings entries from (function, name key, method or null) triples; the description key is the name key + "_DESC".</summary>
        static SettingsMenuUIManager.FunctionSettings[] Functions(SettingsMenuUIManager settings, params object[] entries)
        {
            // Every three objects make one entry, and integer division drops any leftover. Seven
            // objects, for example, give two entries, and the seventh is ignored.
            SettingsMenuUIManager.FunctionSettings[] functions = new SettingsMenuUIManager.FunctionSettings[entries.Length / 3];
            for (int i = 0; i < functions.Length; i++)
            {
                // The casts fix the order of each triple as function, string, string. A triple in
                // any other order throws an InvalidCastException here or below.
                functions[i].function = (F)entries[3 * i];
                functions[i].nameLoc = (string)entries[3 * i + 1];
                // Any function at or after Language_Sub_En in the enum shares the one language
                // description. For a function below it, such as one named "_SETTINGS_MANUAL_SAVE",
                // the key becomes "_SETTINGS_MANUAL_SAVE_DESC".
                functions[i].descriptionLoc = functions[i].function >= F.Language_Sub_En ? "_SETTINGS_LANGUAGE_DESC" : functions[i].nameLoc + "_DESC";
                // The click list is created for every entry, even with no method, so it is never
                // null for the settings page.
                functions[i].OnClickFunction = new List<EventDelegate>();
                if (entries[3 * i + 2] != null)
                {
                    // The delegate names a method of the settings component by string. A name it
                    // doesn't have only fails once the entry is clicked.
                    functions[i].OnClickFunction.Add(new EventDelegate(settings, (string)entries[3 * i + 2]));
                }
            }
            return functions;
        }

        /// <summary>A volume line at height y: its name label and a slider the player can select, moved to with up/down (left/right step it).</summary>
        static SettingsMenuUIManager.AudioElements Volume(GameObject parent, string name, string nameLoc, SettingsMenuUIManager.AudioType type, float y)
        {
            SettingsMenuUIManager.AudioElements element = new SettingsMenuUIManager.AudioElements();
            // Child names follow the name argument, giving "MusicLabel" and "MusicSlider", or
            // "SFXLabel" and "SFXSlider".
            element.label = Add<UILabel>(Child(parent, name + "Label"));
            element.nameLocation = nameLoc;
            element.volumeSlider = Add<UISlider>(Child(parent, name + "Slider"));
            // Only the slider is moved to height y; the label keeps its default position.
            element.volumeSlider.transform.localPosition = new Vector3(0f, y, 0f);
            // The button makes the slider selectable, so key navigation can land on it.
            Add<UIButton>(element.volumeSlider.gameObject);
            Add<UIKeyNavigation>(element.volumeSlider.gameObject).constraint = UIKeyNavigation.Constraint.Vertical;
            element.audioType = type;
            return element;
        }
        #endregion

        #region Dialogs, messages, pop-ups, favourites
        /// <summary>A yes/no dialog (or a confirm-only one): its input and the buttons that answer it.</summary>
        static void WireDialog(GameObject dialog, bool withCancel)
        {
            CancelConfirmMenu menu = dialog.GetComponent<CancelConfirmMenu>();
            // Dialogs take input at P08_DialogMed, the level the rest of this code keeps for
            // dialogs, not the low menu level.
            Add<NBInput>(dialog).inputPriority = NBInputManager.EInputPriority.P08_DialogMed;
            // Confirming always calls OnConfirmClicked on the dialog's own menu component.
            Add<NB_UIButton>((GameObject)Get(menu, "m_confirmButton")).onClick.Add(new EventDelegate(menu, "OnConfirmClicked"));
            if (withCancel)
            {
                Add<NB_UIButton>((GameObject)Get(menu, "m_cancelButton")).onClick.Add(new EventDelegate(menu, "OnCancelClicked"));
            }
            else
            {
                // In a confirm-only dialog the cancel button is read before it is destroyed, and
                // destroyed at once rather than at frame end. The field is then cleared so the
                // menu holds no reference to the removed object.
                Object.DestroyImmediate((GameObject)Get(menu, "m_cancelButton"));
                Set(menu, "m_cancelButton", null);
            }
            SceneFiller.Fill(dialog);
        }

        /// <summary>
        /// A pop-up root, hidden until shown; its tween plays each time it shows and hides it
        /// through the manager's hide method when done.
        /// </summary>
        static GameObject Popup(GameObject parent, string name, MonoBehaviour manager, string hide, float seconds)
        {
            GameObject root = Child(parent, name);
            // The reset component and the scale tween both sit on the root, so each time the root
            // is enabled its tween has something to restart.
            Add<ResetChildrenTweensOnEnable>(root);
            TweenScale tween = Add<TweenScale>(root);
            tween.duration = seconds;
            // When the tween finishes, it calls the hide method by name on the given manager. The
            // level-up pop-up, for example, calls the manager's HideLevelup after 2 seconds.
            tween.onFinished.Add(new EventDelegate(manager, hide));
            // The root is deactivated only after everything is added, so it starts hidden.
            root.SetActive(false);
            return root;
        }

        static void WireMessages(GenericUIManager manager, MessagesTipsUIManager tips)
        {
            GameObject saving = Child(manager.gameObject, "SavingMessage");
            Add<UILabel>(Child(saving, "Label")).text = "Saving...";
            saving.SetActive(false);
            // The manager gets a single message type, Saving, shown for 2 seconds using the object
            // made above.
            Set(manager, "m_messages", new[] { new GenericUIManager.MessageInfo { messageType = GenericUIManager.EMessageType.Saving, messageRoot = saving, showDuration = 2f } });
            // The level-up pop-up is parented to the manager itself and hides through the manager,
            // not through the tips component.
            Set(manager, "m_levelup", Popup(manager.gameObject, "LevelUp", manager, "HideLevelup", 2f));

            // The plain message stays for 2 seconds. The objective, businessman and building
            // pop-ups below stay for 3.
            GameObject message = Popup(tips.gameObject, "Message", tips, "HideMessage", 2f);
            Set(tips, "m_messageRoot", message);
            Set(tips, "m_messageLabel", Add<UILabel>(Child(message, "Text")));
            Set(tips, "m_enemyAlertSound", new AudioClip { name = "EnemyAlert", length = 1f });
            Set(tips, "m_otherMessageAlertSound", new AudioClip { name = "MessageAlert", length = 1f });
            Set(tips, "m_tipsPrefab", Prefab<TipsInfo>("Tips"));

            GameObject objective = Popup(tips.gameObject, "ObjectiveComplete", tips, "HideObjectiveComplete", 3f);
            Set(tips, "m_objectiveRoot", objective);
            Set(tips, "m_objectiveName", Add<UILabel>(Child(objective, "Name")));
            Set(tips, "m_objectiveLabel", Add<UILabel>(Child(objective, "Description")));
            Set(tips, "m_objectiveIcon", Add<UISprite>(Child(objective, "Icon")));

            GameObject business = Popup(tips.gameObject, "BusinessmanCollected", tips, "HideBusinessmanCollected", 3f);
            Set(tips, "m_businessRoot", business);
            Set(tips, "m_businessLabel", Add<UILabel>(Child(business, "Text")));
            Set(tips, "m_businessIcon", Add<UISprite>(Child(business, "Icon")));

            GameObject building = Popup(tips.gameObject, "BuildingUnlocked", tips, "HideBuildingUnlock", 3f);
            Set(tips, "m_buildingRoot", building);
            Set(tips, "m_buildingName", Add<UILabel>(Child(building, "Name")));
            Set(tips, "m_buildingIcon", Add<UISprite>(Child(building, "Icon")));
        }

        /// <summary>
        /// The wheel of the five weapon slots the d-pad picks from: up, right, down, left and the
        /// working weapon in the middle; the picked slot slides out (and the one left slides back).
        /// </summary>
        static void WireFavourites(GenericUIManager manager, GameObject ui)
        {
            // The wheel starts hidden, and its scale tween sits on the wheel root, apart from each
            // slot's slide.
            GameObject wheel = Child(ui, "Favourites");
            wheel.SetActive(false);
            Set(manager, "m_favouriteRoot", wheel);
            Set(manager, "m_favouriteDPad", Add<UISprite>(Child(wheel, "DPad")));
            Set(manager, "m_favouriteTweener", Add<TweenScale>(wheel));
            // Array order sets slot order: 0 up, 1 right, 2 down, 3 left, 4 centre.
            Vector3[] places = { Vector3.up, Vector3.right, Vector3.down, Vector3.left, Vector3.zero };
            GenericUIManager.FavouriteSlot[] slots = new GenericUIManager.FavouriteSlot[places.Length];
            for (int i = 0; i < slots.Length; i++)
            {
                slots[i].icon = Add<UISprite>(Child(wheel, "Slot" + i));
                // Each slot rests 60 units out along its direction and slides out to 80. Slot 1,
                // for example, moves from (60,0,0) to (80,0,0). The centre slot's tween runs from
                // zero to zero, so it never moves.
                slots[i].icon.transform.localPosition = places[i] * 60f;
                TweenPosition slide = Add<TweenPosition>(slots[i].icon.gameObject);
                slide.from = places[i] * 60f;
                slide.to = places[i] * 80f;
                slide.duration = 0.25f;
                // Each slot holds exactly one tweener, its slide.
                slots[i].tweeners = new UITweener[] { slide };
            }
            Set(manager, "m_favouriteSlots", slots);
        }
        #endregion

        #region Cheat menu
        /// <summary>The cheat menu's panel: its labels and a button for each action.</summary>
        static void WireCheatMenu(CheatMenu cheat)
        {
            GameObject root = Child(cheat.gameObject, "CheatMenu");
            // Each label field name also names its child once Substring(2) drops the two-character
            // prefix. "m_moolahLabel", for example, becomes a child named "moolahLabel".
            foreach (string label in new[] { "m_moolahLabel", "m_currencyBoostLabel", "m_invincibleLabel", "m_tutorialLabel" })
            {
                Set(cheat, label, Add<UILabel>(Child(root, label.Substring(2))));
            }
            // Each action string is used twice, as the button's child name and as the cheat menu
            // method its click calls. That gives eleven buttons.
            foreach (string action in new[] { "GiveMoolah", "ChangeBoostCurrency", "UnlockExecutives", "ToggleInvicible", "UnlockBuildings",
                "UnlockAllObjectives", "ToggleTutorial", "KillAllEnemies", "LevelUp", "UnlockSolarSystem", "Quit" })
            {
                Add<UIButton>(Child(root, action)).onClick.Add(new EventDelegate(cheat, action));
            }
            // The panel root is handed to the cheat menu only after all its labels and buttons
            // exist under it.
            Set(cheat, "m_cheatMenuRoot", root);
        }
        #endregion
    }
}
