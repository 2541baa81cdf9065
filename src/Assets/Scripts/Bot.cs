/*
 * Bot animates a character's feet, head and eyes with coroutines started from Update. Each part
 * has a busy flag that its coroutine sets on entry and clears on exit, so Update starts a new
 * motion for a part only after the previous one has finished. The relaxed flag picks fewer, slower
 * motions, and wonkey lets the two eyes look in different directions. Each motion runs n cycles of
 * length d, with t clamped to d so the final frame lands exactly on the end pose.
 */
using UnityEngine;

public class Bot : MonoBehaviour
{
    public Transform head;
    public Transform footLeft;
    public Transform footRight;

    private bool movingFeet;
    private bool movingHead;
    private bool movingEyes;

    public bool relaxed;
    public bool wonkey;

    public Eye[] eyes;
    
    // Use this for initialization
    private void Start()
    {
    }
    
    // Update is called once per frame
    private void Update()
    {
        if (!this.movingFeet)
        {
            if (this.relaxed)
            {
                this.StartCoroutine(this.TwitchFeet(1, Random.Range(2f, 3f)));
            }
            else
            {
                // The int overload of Random.Range excludes its maximum, so this gives 2 or 3
                // wiggles.
                this.StartCoroutine(this.WiggleFeet(Random.Range(2, 4), Random.Range(0.35f, 0.7f)));
            }
        }

        if (!this.movingHead)
        {
            // Random.Range(1, 2) on ints always returns 1, so the head wobbles once per run.
            this.StartCoroutine(this.WobbleHead(Random.Range(1, 2), Random.Range(2f, 3f)));
        }

        if (!this.movingEyes)
        {
            if (this.relaxed)
            {
                this.StartCoroutine(this.TwitchEyes(1, Random.Range(1.2f, 1.4f)));
            }
            else
            {
                // Gives 3 or 4 quick eye moves.
                this.StartCoroutine(this.TwitchEyes(Random.Range(3, 5), Random.Range(0.2f, 0.4f)));
            }
        }
    }

    private System.Collections.IEnumerator TwitchEyes(int n, float d)
    {
        this.movingEyes = true;

        if (this.relaxed)
        {
            // The int overload excludes 2, so this pause is always exactly 1 second.
            yield return new WaitForSeconds(Random.Range(1, 2));
        }

        // Each move starts from the current targets, so consecutive moves chain smoothly. Needs at
        // least two entries in eyes.
        Vector3 currentLeft = this.eyes[0].target;
        Vector3 currentRight = this.eyes[1].target;

        for (int i = 0; i < n; i++)
        {
            float t = 0;

            Vector3 targetLeft;
            Vector3 targetRight;

            if (this.wonkey)
            {
                targetLeft = new Vector3(Random.Range(-0.5f, 1.5f), Random.Range(-0.4f, 1.5f), -6.0f);
                targetRight = new Vector3(Random.Range(-1.5f, 1.5f), Random.Range(-1.2f, -0.4f), -6.0f);
            }
            else
            {
                targetLeft = new Vector3(Random.Range(-1.5f, 1.5f), Random.Range(-1.5f, 1.5f), -6.0f);
                targetRight = targetLeft;
            }

            while (t < d)
            {
                t = Mathf.Min(d, t + Time.deltaTime);

                for (int j = 0; j < this.eyes.Length; j++)
                {
                    // The weight 2x - x² with x = t/d eases out: x = 0.5 gives 0.75, and x = 1
                    // gives 1.
                    this.eyes[0].target = Vector3.Lerp(currentLeft, targetLeft, -(t / d) * ((t / d) - 2.0f));
                    this.eyes[1].target = Vector3.Lerp(currentRight, targetRight, -(t / d) * ((t / d) - 2.0f));
                }

                yield return null;
            }

            currentLeft = targetLeft;
            currentRight = targetRight;
        }

        this.movingEyes = false;
    }

    private System.Collections.IEnumerator WobbleHead(int n, float d)
    {
        this.movingHead = true;

        // The wait is a whole number of seconds from 4 to 11.
        yield return new WaitForSeconds(Random.Range(4, 12));

        for (int i = 0; i < n; i++)
        {
            float t = 0;
            while (t < d)
            {
                t = Mathf.Min(d, t + Time.deltaTime);

                // Each cycle is one full sine period, tilting up to 8 degrees each way and
                // returning to 0 at t = d.
                this.head.rotation = Quaternion.Euler(new Vector3(
                    0, 0, (Mathf.Sin(t / d * Mathf.PI * 2) * 8)));

                yield return null;
            }
        }

        this.movingHead = false;
    }

    private System.Collections.IEnumerator TwitchFeet(int n, float d)
    {
        this.movingFeet = true;

        for (int i = 0; i < n; i++)
        {
            float t = 0;
            while (t < d)
            {
                t = Mathf.Min(d, t + Time.deltaTime);

                this.footLeft.rotation = Quaternion.Euler(new Vector3(
                    0, 0, (Mathf.Sin(t / d * Mathf.PI * 2) * 8)));

                // The right foot mirrors the left foot's angle.
                this.footRight.rotation = Quaternion.Euler(new Vector3(
                    0, 0, -(Mathf.Sin(t / d * Mathf.PI * 2) * 8)));

                yield return null;
            }
        }

        this.movingFeet = false;
    }

    private System.Collections.IEnumerator WiggleFeet(int n, float d)
    {
        this.movingFeet = true;

        // The base heights are read once, so the offset is applied to the starting y and does not
        // accumulate.
        float yLeft = this.footLeft.localPosition.y;
        float yRight = this.footRight.localPosition.y;

        for (int i = 0; i < n; i++)
        {
            float t = 0;
            while (t < d)
            {
                t = Mathf.Min(d, t + Time.deltaTime);

                this.footLeft.localPosition = new Vector3(
                    this.footLeft.localPosition.x,
                    yLeft + (Mathf.Sin(t / d * Mathf.PI * 2) * 0.008f),
                    this.footLeft.localPosition.z);

                // The right foot moves in opposite phase, by at most 0.008 units. The sine is 0 at
                // t = d, so both feet end at their base heights.
                this.footRight.localPosition = new Vector3(
                    this.footRight.localPosition.x,
                    yRight - (Mathf.Sin(t / d * Mathf.PI * 2) * 0.008f),
                    this.footRight.localPosition.z);

                yield return null;
            }
        }

        this.movingFeet = false;
    }
}
