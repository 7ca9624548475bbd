using UnityEngine;

namespace ChromaCore.Game
{
    public class Key : MonoBehaviour
    {
        public int id;
    }
}
