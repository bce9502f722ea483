public class Value
{
    // Ball numbers run from 0 to 60.
    public const int MAX_BALL = 61;

    // The coins that a rewarded video gives.
    public const int REWARD_COIN = 50;
}
