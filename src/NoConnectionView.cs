/*
 * Status view that is shown while the Connection component reports no internet and hidden when the
 * internet is reachable.
 */
using UnityEngine;
using UnityEngine.Events;

public class NoConnectionView : StatusView
{

    private void Awake()
    {
        Connection connection = FindObjectOfType<Connection>();
        connection.OnConnectivityChange += (b) =>
        {
            if (b)
                Hide();
            else
                Show();
        };
        // The handler fires only on changes, so the current state is applied once here.
        if (connection.IsReachable)
            Hide();
        else
            Show();
    }

}
