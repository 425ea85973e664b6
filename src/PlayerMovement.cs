/*
 * Drags the player piece toward the pointer and animates the rings around it. Pressing this
 * object's collider starts a drag, clears LevelDetails.stopTime and shrinks the rings; releasing
 * ends the drag and grows them back. Each frame, unless the pause or level-complete canvas is up,
 * the rings spin, the player eases toward the pointer while dragging, and this object follows the
 * player. Player also clears isDragging to cut a drag short.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    public Transform playerRings;
    public bool isDragging;
    float rotationsPerMinute = -10f;
    float moveSpeed = 15f;
    Vector3 offset = Vector3.zero;

    Vector3 mousePosition;
    MenuController menuController;

    public Transform player;

    void Start()
    {
        menuController = GameObject.Find("MenuController").GetComponent<MenuController>();
    }

    void Update()
    {
        if (menuController.IsCanvasActive())
        {
            return;
        }
        // 6 × rpm turns rotations per minute into degrees per second (360 / 60 = 6), so -10 rpm
        // gives -60° per second.
        playerRings.Rotate(0.0f, 0.0f, 6 * rotationsPerMinute * Time.deltaTime);

        if (isDragging && Input.GetMouseButton(0))
        {
            mousePosition = Input.mousePosition;
            // The offset stored on press keeps the grab point under the pointer, so the piece does
            // not jump to centre itself there.
            mousePosition = Camera.main.ScreenToWorldPoint(mousePosition) + offset;
            // t = deltaTime × 15; at 60 fps that is about 0.25, so each frame closes about a
            // quarter of the gap. Vector2 drops z, which the next line sets back to -1.
            player.position = Vector2.Lerp(player.position, mousePosition, Time.deltaTime * moveSpeed);
            player.position = new Vector3(player.position.x, player.position.y, -1.0f);
        }
        // This object sits at z -1.1, 0.1 below the player's -1.
        transform.position = new Vector3(player.position.x, player.position.y, -1.1f);
    }

    void OnMouseDown()
    {
        FindObjectOfType<LevelDetails>().stopTime = false;

        isDragging = true;

        Vector3 pz = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        offset = player.position - pz;
        // Started by name so each coroutine can stop the other by name, which keeps a quick press
        // and release from running both at once.
        StartCoroutine("ScaleDownRings");
    }

    void OnMouseUp()
    {
        isDragging = false;
        offset = Vector3.zero;
        StartCoroutine("ScaleUpRings");
    }

    IEnumerator ScaleDownRings()
    {
        StopCoroutine("ScaleUpRings");
        // Takes off 0.4 per frame, so 2 reaches about 0 in five frames. There is no final snap, so
        // the end value can sit slightly off zero.
        while (playerRings.localScale.x > 0.01f)
        {
            yield return new WaitForEndOfFrame();
            Vector3 tmp = playerRings.localScale;
            tmp.x -= 0.4f;
            tmp.y -= 0.4f;
            playerRings.localScale = tmp;
        }
    }

    public IEnumerator ScaleUpRings()
    {
        StopCoroutine("ScaleDownRings");
        while (playerRings.localScale.x < 2.0f)
        {
            yield return new WaitForEndOfFrame();
            Vector3 tmp = playerRings.localScale;
            tmp.x += 0.4f;
            tmp.y += 0.4f;
            playerRings.localScale = tmp;
        }
        // Snapped to exactly 2, since adding 0.4 repeatedly may overshoot or fall short.
        playerRings.localScale = new Vector3(2, 2, 2);
    }
}
