namespace Server.Loggers
{
    public static class Logger
    {
    }
}
