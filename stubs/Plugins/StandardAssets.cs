// Stand-ins for the Standard Assets used by the game: the first-person controller (CharacterMotor,
// MouseLook), the FXAA image effect and the crosshair. Plain behaviours holding the members called.
using UnityEngine;

public class CharacterMotor : MonoBehaviour
{
    public CharacterMotorMovement movement = new CharacterMotorMovement();
}

public class CharacterMotorMovement
{
    public float maxForwardSpeed;
    public float maxBackwardsSpeed;
    public float maxSidewaysSpeed;
}

public class MouseLook : MonoBehaviour { }

public class FXAA : MonoBehaviour { }

public class CrossHair : MonoBehaviour
{
    public static bool gameState;
}
