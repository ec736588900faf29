using UnityEngine;

public class DoorObject : MonoBehaviour {

    public enum DoorType {
        NORMAL,
        MACHINE,
        EXIT
    }

    public DoorType doorType = DoorType.NORMAL;
    public bool isOpen;

    // Sent by PlayerRay when the player interacts with the door.
    void OpenDoor()
    {
        // A MACHINE door was shut behind the player by doorTrigger and stays shut.
        if (doorType == DoorType.MACHINE)
        {
            return;
        }
        // The exit opens once the level's item is taken, or at once in a level that needs none.
        if (doorType == DoorType.EXIT && GameGlobals.mainGame.levelType != MainGame.LevelType.NONE && !GameGlobals._levelObject)
        {
            return;
        }
        isOpen = true;
        GetComponent<Animation>().CrossFade("DoorOpen");
        GetComponent<AudioSource>().Play();
        // Opening the exit completes the level; MainGame shows Level Completed.
        if (doorType == DoorType.EXIT)
        {
            GameGlobals.gameEnd = true;
        }
    }
}
