/// <summary>
/// Handler type receiving the old scene and the new scene together.
/// </summary>
public delegate void SceneLoadingDelegate(Scene oldScene, Scene newScene);
