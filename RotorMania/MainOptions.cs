/*
 * Builds one shared table of menu options. The static instance runs the private constructor once,
 * and that constructor fills the inherited options table, keyed by the string constants below.
 * Other code reads a setting through the indexer using the same constant, as the shuffler does
 * with DifficultyOption.
 */
namespace RotorMania
{
    public sealed class MainOptions : Options
    {
        /// <summary>
        /// Each constant is both the key into the options table and the name passed to its Option.
        /// </summary>
        public const string StartOption = "New Game";
        public const string ResumeOption = "Resume Last";
        public const string DifficultyOption = "Difficulty";
        public const string AwardsOption = "Accomplishments";
        public const string SoundOption = "Sound";
        public const string MusicOption = "Music";
        public const string ControlsOption = "Controls";
        public const string BuyGameOption = "Unlock Full Game";
        public const string ThankYouOption = "Thank-You Note";
        public const string QuitOption = "Quit";

        /// <summary>
        /// Defines the number of plates the user can choose
        /// from.
        /// </summary>

        public enum BoardSize
        {
            Small,
            Medium,
            Large
        }

        // single instance of the MainOptions class

        private static readonly MainOptions instance = new MainOptions();
        public static MainOptions Instance
        { get { return MainOptions.instance; } }

        private MainOptions()
        {

            // Define the game menu options

            options[StartOption] = new Option(StartOption);
            options[ResumeOption] = new Option(ResumeOption);
            // Easy is the starting difficulty. The shuffler casts this option's value to int and
            // uses it as its count of color exchanges, so the enum's numeric values set how many
            // swaps each level makes.
            options[DifficultyOption] = new Option(DifficultyOption, Difficulty.Easy);
            options[AwardsOption] = new Option(AwardsOption);


            // Sound and music hold a LevelSwitch level rather than being plain entries.
            options[SoundOption] = new Option(SoundOption, LevelSwitch.Medium);
            options[MusicOption] = new Option(MusicOption, LevelSwitch.Low);

            options[ControlsOption] = new Option(ControlsOption);
            options[BuyGameOption] = new Option(BuyGameOption);
            options[ThankYouOption] = new Option(ThankYouOption);
            options[QuitOption] = new Option(QuitOption);
        }
    }

}
