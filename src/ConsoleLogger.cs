using System;

public class ConsoleLogger 
{
    public static void Log(object message)
    {
        #if TEST_MODE
        Console.WriteLine(message);
        #endif
    }

    public static void LogWarning(object message)
    {
        #if TEST_MODE
        var oldColor = Console.ForegroundColor;
        Console.ForegroundColor = ConsoleColor.Yellow;
        Console.WriteLine(message);
        Console.ForegroundColor = oldColor;
        #endif
    }

    public static void LogError(object message)
    {
        #if TEST_MODE
        var oldColor = Console.ForegroundColor;
        Console.ForegroundColor = ConsoleColor.Red;
        Console.WriteLine(message);
        Console.ForegroundColor = oldColor;
        #endif
    }
}
