/// <summary>
/// The text wrapper of the game's own buttons: BigButton puts it on each text it adds to its content. It is a
/// TextMeshWrapper as it is.
/// </summary>
public class CardsTextMeshWrapper : TextMeshWrapper
{
}
