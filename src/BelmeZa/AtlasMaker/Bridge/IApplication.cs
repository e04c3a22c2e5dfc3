namespace BelmeZa.AtlasMaker.Bridge
{
    public interface IApplication
    {
        // Contains the path to the game data folder (Read Only).
        string dataPath { get; }
    }
}
