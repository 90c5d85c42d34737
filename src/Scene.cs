/// <summary>
/// A scene of the game, as SceneLoadingDelegate hands them on.
/// </summary>
public class Scene
{
}
