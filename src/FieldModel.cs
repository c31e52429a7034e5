/// <summary>
/// One promoted game of the recommend list: its name, package id, store link and two banner
/// images.
/// </summary>
public class FieldModel
{
	public string name;
	public string id;
	public string url;
	public string icon;
	public string icon2;
}
