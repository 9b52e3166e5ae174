/*
 * ICommand whose Execute does nothing; subclasses override Execute to act on messages.
 */
using UnityEngine;

public class ControllerCommand : ICommand
{

    public virtual void Execute(IMessage message)
    {
    }


}
