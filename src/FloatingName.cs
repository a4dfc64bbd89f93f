using UnityEngine;

/// <summary>
/// To be used for testing purposes so we have a good way to identify different cars during testing.
/// Could be used for racing games.
/// </summary>
public class FloatingName : MonoBehaviour {

    public TextMesh nameLabel;
    public string floatingName;

    /// <summary>
    /// Shows the parent object's name, so this must sit on a child of the car.
    /// </summary>
    private void Start()
    {
        nameLabel = GetComponent<TextMesh>();
        floatingName = gameObject.transform.parent.name;
        nameLabel.text = floatingName;
    }	
    /// <summary>
    /// Update the floating name.
    /// </summary>
    public void UpdateName()
    {
        floatingName = gameObject.transform.parent.name;
        nameLabel.text = floatingName;
    }

	void Update ()
    {
        UpdateName();
	}
}
