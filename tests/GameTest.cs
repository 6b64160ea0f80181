// Each test starts from a clean world in the example's "Menu" scene and drives it by the example's commands.
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest
{
    protected string shown = Program.Begin();

    // Runs the commands; shown is what the last one printed.
    protected void Do(params string[] commands)
    {
        foreach (var command in commands) shown = Program.Run(command);
    }

    protected static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();

    protected static int Count(string name) => Engine.All().Count(g => g.name == name);
}
