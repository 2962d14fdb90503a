namespace Help
{
    public class HelpGame
    {
        // Set while the in-game help is shown; the story board stops moving meanwhile.
        public static bool isHelping;
    }
}
