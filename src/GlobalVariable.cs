namespace MouseService
{
    /// <summary>
    /// State shared between MoveWork and the timer handlers.
    /// </summary>
    public static class GlobalVariable
    {
        // The report value of the button whose press was handled, until the next 0 report.
        public static int mouseDownFlag;
        // 1 plays a fire key, 2 a macro, on the next KeyTimer tick; 0 plays nothing.
        public static int isFireKeyOrMacroThread;
        // The button number (1 to 5) whose fire key or macro is played.
        public static int KeyAsFireKeyFlag;
        public static int KeyAsMacroFlag;

        // Set while a button's keyboard or media report needs a release report.
        public static bool Key1IskeyboardFlag;
        public static bool Key2IskeyboardFlag;
        public static bool Key3IskeyboardFlag;
        public static bool Key4IskeyboardFlag;
        public static bool Key5IskeyboardFlag;
        public static bool Key1IsMediaFlag;
        public static bool Key2IsMediaFlag;
        public static bool Key3IsMediaFlag;
        public static bool Key4IsMediaFlag;
        public static bool Key5IsMediaFlag;
    }
}
