using System.Collections.Generic;
using TinyFrameWork;

/// <summary>A message of the bus: its name and its body.</summary>
public interface IMessage
{
    string Name { get; }
    object Body { get; }
}

/// <summary>Handles a message (ControllerCommand is the base of commands).</summary>
public interface ICommand
{
    void Execute(IMessage message);
}

public class Message : IMessage
{
    public string Name { get; private set; }
    public object Body { get; private set; }

    public Message(string name, object body)
    {
        Name = name;
        Body = body;
    }
}

/// <summary>
/// The message bus. SendMessageCommand delivers at once to every view registered for the name:
/// the body is null with no argument, the argument itself with one, the array with two or more.
/// </summary>
public class Facade
{
    static readonly Facade instance = new Facade();

    public static Facade Instance
    {
        get { return instance; }
    }

    public void SendMessageCommand(string name, params object[] args)
    {
        object body = null;
        if (args != null && args.Length == 1)
        {
            body = args[0];
        }
        else if (args != null && args.Length > 1)
        {
            body = args;
        }
        FController.Instance.Dispatch(new Message(name, body));
    }
}

/// <summary>The views registered for each message name: windows and list items.</summary>
public class FController
{
    static readonly FController instance = new FController();
    readonly Dictionary<string, List<IView>> views = new Dictionary<string, List<IView>>();

    public static FController Instance
    {
        get { return instance; }
    }

    /// <summary>Registers the view for the names; registering twice delivers once.</summary>
    public void RegisterViewCommand(IView view, params string[] commandNames)
    {
        foreach (string name in commandNames)
        {
            List<IView> list;
            if (!views.TryGetValue(name, out list))
            {
                list = new List<IView>();
                views[name] = list;
            }
            if (!list.Contains(view))
            {
                list.Add(view);
            }
        }
    }

    public void RemoveViewCommand(IView view, params string[] commandNames)
    {
        foreach (string name in commandNames)
        {
            List<IView> list;
            if (views.TryGetValue(name, out list))
            {
                list.Remove(view);
            }
        }
    }

    /// <summary>Delivers to a copy of the list, since a view may leave while it handles the message.</summary>
    public void Dispatch(IMessage message)
    {
        List<IView> list;
        if (!views.TryGetValue(message.Name, out list))
        {
            return;
        }
        foreach (IView view in list.ToArray())
        {
            UnityEngine.Object o = view as UnityEngine.Object;
            if (!ReferenceEquals(o, null) && o == null)
            {
                list.Remove(view);
                continue;
            }
            view.OnMessage(message);
        }
    }

    /// <summary>Forgets every registration (a fresh scene).</summary>
    public void Clear()
    {
        views.Clear();
    }
}
