public class Enum
{
    public enum Game { Move, Wait, End }

    // NONE is the state before any rewarded video is asked for; it grants nothing.
    public enum AD { NONE, ONEMORE, GETCOIN }
}
