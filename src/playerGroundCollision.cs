    using UnityEngine;

    /// <summary>
    /// Ground trigger stub; every handler is empty.
    /// </summary>
    public class playerGroundCollision : MonoBehaviour
    {
        // Start is called before the first frame update
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }
        void OnTriggerEnter2D(Collider2D col)
        {

        }
        private void OnTriggerExit2D(Collider2D col)
        {

        }
    }
