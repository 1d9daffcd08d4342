using UnityEngine;

namespace Dismount
{
    // The game's object: it makes the UIManager on its GameObject the one the game shows things on.
    public class DismountGame : MonoBehaviour
    {
        public static UIManager uiManager;

        private void Awake()
        {
            uiManager = GetComponent<UIManager>();
        }
    }
}
