public class Dice : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Public so Unity serializes it; inspector values override this default.
    /// </summary>
    public int value = 1;

    public Dice() 
    {
    }

    // Start is called before the first frame update
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }
}
