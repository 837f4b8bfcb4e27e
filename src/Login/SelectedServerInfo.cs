/// <summary>
/// The login screen's chosen server: its view is a server item.
/// </summary>
public class SelectedServerInfo : ComponentBase
{
    public ServerItemProperty Item;

    public void SetServer(ServerItemProperty data)
    {
        if (Item == null)
            Item = CheckAndAddComp<ServerItemProperty>(gameObject);
        Item.Show(data);
    }
}
