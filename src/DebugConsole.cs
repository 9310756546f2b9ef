/*
 * Runs an in-game text console that the backquote key shows and hides. Typed characters are
 * filtered one at a time, and Enter passes the line through Submit to ParseCommand. ParseCommand
 * splits the line into a lowercased command word and parameters, then raises OnConsoleCommand with
 * one shared args object. Each subscribed handler claims its own command by setting isUsed, and if
 * none does, an error line is written. Output goes through a static singleton that appends colored
 * rich-text lines to a single Text field.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

public class DebugConsole : MonoBehaviour
{
    public enum OutputColor
    {
        Warning,
        Failure,
        Success,
        System,
        None
    }

    public class ConsoleCommandArgs
    {
        public string command;
        public string[] parameters;
        public bool isUsed = false;
    }

    public delegate void ConsoleCommand(ConsoleCommandArgs args);
    public event ConsoleCommand OnConsoleCommand;

    public CanvasGroup canvasGroup;
    public InputField inputField;
    public Text outputField;
    /// <summary>
    /// Static and public, so it can be read without a reference to the console instance.
    /// </summary>
    public static bool isShowing = false;

    /// <summary>
    /// Set in Awake; the static Output throws a NullReferenceException if it is called before any
    /// console has woken.
    /// </summary>
    static DebugConsole singleton = null;

    /// <summary>
    /// Keyed by the lowercase command names, while HelpCommand looks topics up with the parameter
    /// exactly as typed.
    /// </summary>
    Dictionary<string, string> helpCommands = new Dictionary<string, string>()
    {
        { "help", "Commands: echo, changeowner, damage, kill, debug, fow, cls, clear. Type help and a command for more." },
        { "echo", "echo TEXT: writes the text back." },
        { "changeowner", "changeowner PLAYER: gives the selected units to the player (Main, Enemy1, Enemy2, Totec)." },
        { "damage", "damage: deals 10000 damage to the selected units." },
        { "kill", "kill [all|enemy|me]: kills the selected units, or every unit, the enemy's or yours." },
        { "debug", "debug: writes the owner of each selected unit and takes it off its position grid." },
        { "fow", "fow: switches the fog of war between full and partial." },
        { "cls", "cls: empties the output." },
        { "clear", "clear: empties the output." }
    };

    void Awake()
    {
        // Hide runs first so the console starts invisible, non-interactive and empty.
        Hide();
        singleton = this;

        // Input Field Limits
        inputField.onValidateInput += delegate(string text, int charIndex, char addedChar) { return ValidateInput(addedChar); };

        // onEndEdit also fires when the field merely loses focus, so only an end of edit with
        // Enter pressed in this frame counts as a submission.
        inputField.onEndEdit.AddListener(delegate(string val) {
            if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
                Submit();
        });

        // Basic Commands
        OnConsoleCommand += delegate(ConsoleCommandArgs args) {
            // Echo bypasses Output and always writes in red, joining the parameters with single
            // spaces, so repeated spaces collapse.
            if(args.command == "echo")
            {
                args.isUsed = true;
                outputField.text += "\n<color=#ff0000ff>" + String.Join(" ", args.parameters) + "</color>";
            }
        };

        // Every handler receives every command and claims it by matching the name and setting
        // isUsed.
        OnConsoleCommand += HelpCommand;
        OnConsoleCommand += ClearScreen;
        OnConsoleCommand += ChangeOwnerCommand;
        OnConsoleCommand += DamageCommand;
        OnConsoleCommand += DebugCommand;
        OnConsoleCommand += KillCommand;
        OnConsoleCommand += FowCommand;
    }

    #region Commands

    void ChangeOwnerCommand(ConsoleCommandArgs args)
    {
        if (args.command != "changeowner")
            return;

        args.isUsed = true;

        // World doubles as the not-found marker, so a name that matches no player, or that names
        // World itself, ends in the error message.
        Player p = Player.World;

        if (args.parameters.Length == 1)
        {
            var playerNames = (Player[])Enum.GetValues(typeof(Player));

            foreach (Player pl in playerNames)
            {
                // Matching ignores case, so "enemy1" and "ENEMY1" both pick Enemy1.
                if (pl.ToString().ToLower() == args.parameters[0].ToLower())
                {
                    p = pl;
                    break;
                }
            }

            if (p == Player.World)
            {
                Output("Unable to change ownership of the selected units to the given player.", OutputColor.System);
                return;
            }

            var s = Selection.GetSelectedUnits();

            foreach (var u in s)
            {
                if (u.components.Has<UnitOwnership>())
                {
                    // Only this unit is skipped; the rest of the selection still changes owner.
                    if (u.components.Get<UnitOwnership>().owner == p)
                    {
                        Output("Unit is already owned by that player!", OutputColor.System);
                        continue;
                    }
                }
                else
                {
                    // A unit without an ownership component gets one before the owner is set,
                    // since Get would throw otherwise.
                    u.components.Add<UnitOwnership>();
                }

                u.components.Get<UnitOwnership>().SetOwner(p);
            }
        }
        else
        {
            Output("Unable to change ownership of the selected units to the given player.", OutputColor.System);
            return;
        }
    }

    #endregion

    #region Input Methods
    void Show()
    {
        isShowing = true;

        canvasGroup.alpha = 1;
        canvasGroup.interactable = true;
        // Select plus ActivateInputField puts the caret in the field so typing goes straight to
        // the console.
        inputField.Select();
        inputField.ActivateInputField();
    }

    void Hide()
    {
        isShowing = false;

        canvasGroup.alpha = 0;
        canvasGroup.interactable = false;
        inputField.DeactivateInputField();
        inputField.text = String.Empty;
    }

    void Toggle()
    {
        if (isShowing)
            Hide();
        else
            Show();
    }

    char ValidateInput(char c)
    {
        // Accepts only letters, digits, space and . , ! ?. Returning the null character makes the
        // InputField drop the keystroke, which also keeps the backquote toggle key out of the
        // text.
        if ((c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || c == ' ' || (c >= '0' && c <= '9') || c == '.' || c == ',' || c == '!' ||
            c == '?')
            return c;
        else
            return '\0';
    }

    void Submit()
    {
        ParseCommand(inputField.text);
        inputField.text = String.Empty;
        // Ending the edit deactivates the field, so it is reselected and reactivated to keep the
        // console ready for the next command.
        inputField.Select();
        inputField.ActivateInputField();
    }

    private void ParseCommand(string s)
    {
        ConsoleCommandArgs c = new ConsoleCommandArgs();

        // Empty entries are dropped, so "  kill   me " becomes ["kill", "me"], and a line of only
        // spaces gives an empty list and returns early.
        List<string> things = s.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).ToList();

        if (things.Count == 0)
            return;

        c.command = things[0].ToLower();
        things.RemoveAt(0);
        // Only the command word is lowercased and parameters keep their case, so "kill ALL" is
        // claimed by KillCommand but matches none of its words.
        c.parameters = things.ToArray();

        // Every handler runs, even after an earlier one has claimed the command.
        OnConsoleCommand(c);

        // If OnConsoleCommand doesn't somehow use the command, report an error.
        if (!c.isUsed) Output("Command Not Found!", OutputColor.Failure);
    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.BackQuote))
            Toggle();
    }
    #endregion

    public static void Output(string s, OutputColor color = OutputColor.System)
    {
        singleton.output(s, color);
    }

    public void output(string s, OutputColor color = OutputColor.System)
    {
        string hex;
        switch (color)
        {
            case OutputColor.Warning:
                hex = "FFEE00";
                break;
            case OutputColor.Failure:
                hex = "FF0000";
                break;
            case OutputColor.Success:
                hex = "CCFFC7";
                break;
            // The default label shares the System branch, so None and any other value print in the
            // System color.
            default:
            case OutputColor.System:
                hex = "2BBDED";
                break;
        }

        // The appended ff turns the six-digit color into an eight-digit RGBA value with full
        // opacity.
        outputField.text += "\n<color=#" + hex + "ff>" + s + "</color>";
    }

    // Help Commands
    void HelpCommand(ConsoleCommandArgs args)
    {
        if (args.command == "help")
        {
            args.isUsed = true;
            if (args.parameters.Length == 0)
            {
                Output(helpCommands["help"]);
            }
            else
            {
                // Only the first parameter is read, and any further words are ignored.
                if (helpCommands.ContainsKey(args.parameters[0]))
                    Output(helpCommands[args.parameters[0]]);
                else
                    Output("Help topic does not exist; Command Not Found.", OutputColor.Failure);
            }
        }
    }

    #region Cmds
    /* Clear Screen Function */
    void ClearScreen()
	{
	    outputField.text = string.Empty;
	}

    /* Clear Screen Command */
    void ClearScreen(ConsoleCommandArgs args)
    {
        if (args.command == "cls" || args.command == "clear")
        {
            args.isUsed = true;
            ClearScreen();
        }
    }

    /* Damage Command */
    void DamageCommand(ConsoleCommandArgs args)
    {
        if (args.command != "damage")
            return;

        args.isUsed = true;

        var s = Selection.GetSelectedUnits();

        // Get throws when a selected unit lacks UnitHealth, which stops the loop for the remaining
        // units.
        foreach (var u in s)
            u.components.Get<UnitHealth>().Damage(10000);
    }

    /* Kill Command */
    void KillCommand(ConsoleCommandArgs args)
    {
        if (args.command != "kill")
            return;

        // The command is claimed before its parameters are checked, so a count other than zero or
        // one, or an unknown word, gives no output and no error.
        args.isUsed = true; 

        // No Args: Kill Selection
        if (args.parameters.Length == 0)
        {
            var s = Selection.GetSelectedUnits();

            foreach (var u in s)
                u.components.Get<UnitHealth>().Damage(10000);
        }

        // With one parameter, "all" damages the OwnedUnits lists of Main, Enemy1, Enemy2 and
        // World, "enemy" those of Enemy1 and Enemy2, and "me" only Main's; the words are compared
        // case-sensitively.
        if (args.parameters.Length == 1)
        {
            // All: Kill All Units
            if (args.parameters[0] == "all")
            {
                // Kill my guys
                foreach (var u in UnitOwnership.OwnedUnits[Player.Main])
                    u.components.Get<UnitHealth>().Damage(10000);

                foreach (var u in UnitOwnership.OwnedUnits[Player.Enemy1])
                    u.components.Get<UnitHealth>().Damage(10000);

                foreach (var u in UnitOwnership.OwnedUnits[Player.Enemy2])
                    u.components.Get<UnitHealth>().Damage(10000);

                foreach (var u in UnitOwnership.OwnedUnits[Player.World])
                    u.components.Get<UnitHealth>().Damage(10000);
            }

            // Kill Enemies Only
            if (args.parameters[0] == "enemy")
            {
                foreach (var u in UnitOwnership.OwnedUnits[Player.Enemy1])
                    u.components.Get<UnitHealth>().Damage(10000);

                foreach (var u in UnitOwnership.OwnedUnits[Player.Enemy2])
                    u.components.Get<UnitHealth>().Damage(10000);
            }

            // Me: Kill My Units
            if (args.parameters[0] == "me")
            {
                foreach (var u in UnitOwnership.OwnedUnits[Player.Main])
                    u.components.Get<UnitHealth>().Damage(10000);
            }
        }
    }

    /* Debug Command */
    void DebugCommand(ConsoleCommandArgs args)
    {
        if (args.command != "debug")
            return;

        args.isUsed = true;

        var s = Selection.GetSelectedUnits();

        foreach (var u in s)
        {
            // Needs UnitOwnership on every selected unit, since Get throws for a unit without it.
            Output(u.components.Get<UnitOwnership>().owner.ToString());

            // Takes the unit off its owner's NutrientAndTemperature grid only; no other grid is
            // touched here.
            UnitPosition.Grids[u.components.Get<UnitOwnership>().owner][UnitPosition.UnitPositionGridType.NutrientAndTemperature].Remove(u);
        }
    }

    /* Fow Toggle Command */
    void FowCommand(ConsoleCommandArgs args)
    {
        if (args.command != "fow")
            return;

        args.isUsed = true;

        // Toggles a shared material between an _Amount of 0.3 and 1, and isActive records which
        // one is set, so the flag must stay in step with the material for the toggle to alternate.
        if (FOW.Assets.isActive)
        {
            FOW.Assets.mat.SetFloat("_Amount", 0.3f);
            FOW.Assets.isActive = false;
        }
        else
        {
            FOW.Assets.mat.SetFloat("_Amount", 1f);
            FOW.Assets.isActive = true;
        }
    }
    #endregion

    public static void Log(string s)
    {
        // Writes to Unity's log, not to the console's output field.
        Debug.Log(s);
    }
}
