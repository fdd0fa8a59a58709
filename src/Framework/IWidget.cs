/// <summary>
/// Marks the handlers of widget prefabs made by Widget.Create.
/// </summary>
public interface IWidget {
}
