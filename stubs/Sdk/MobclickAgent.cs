// Stand-in for the Umeng analytics SDK (MobclickAgent): the game only starts it; nothing is recorded or sent.
public static class MobclickAgent
{
    public static void InitUMeng(string channelId)
    {
    }
}
