internal class Core : Module1
{
    public static int bb;                   // elapsed minutes of the execution timer
}

internal class PPPCore : Module1
{
}
