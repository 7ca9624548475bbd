/*
 * Lets the user drag this object with the mouse in the Online Levels scene while the editor is in
 * move mode. Awake caches the main camera and the editor only in that scene, and each mouse
 * handler checks the scene again so those cached references are used only there.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Dragger : MonoBehaviour
{
    private Vector3 _dragOffset;
    private Camera _cam;
    private EditorCore editor;

    private void Awake()
    {
        if (SceneManager.GetActiveScene().name == "Online Levels")
        {
            _cam = Camera.main;

            editor = GameObject.FindGameObjectWithTag("EditorManager").GetComponent<EditorCore>();
        }
    }

    private void OnMouseDown() {
        if(SceneManager.GetActiveScene().name == "Online Levels")
        {
            if(GameObject.FindGameObjectWithTag("EditorManager") && editor.currentMode == EditorCore.Mode.move){
                // Stores the grab offset so the object keeps its place relative to the cursor
                // instead of snapping its centre onto it.
                _dragOffset = transform.position - GetMousePos();
            }
        }
    }

    private void OnMouseDrag() {
        if(SceneManager.GetActiveScene().name == "Online Levels")
        {
            if(GameObject.FindGameObjectWithTag("EditorManager") && editor.currentMode == EditorCore.Mode.move){
                transform.position = GetMousePos() + _dragOffset;
            }
        }
    }

    private Vector3 GetMousePos()
    {
        var mousePos = _cam.ScreenToWorldPoint(Input.mousePosition);
        // Flattens to z = 0 so dragging keeps the object on the 2D plane.
        mousePos.z = 0;
        return mousePos;
    }
}
