/*
 * Shows neighbour counts as floating number sprites that drift and fade out. RefreshNumbers adds
 * one SpookyNumber per count and uses the count as the sprite index. Update jitters each number
 * around its root with Perlin noise, fades it over its last second and destroys it when its
 * lifetime runs out.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpookyNumber
{
    public Vector3 m_RootPosition;
    public SpriteRenderer m_SpriteRenderer;
    public float Seed;
    public float lifetime = 5f;

    public SpookyNumber()
    {
        // Offsets each number's noise so they drift independently; the lifetime falls between 5
        // and 8 seconds.
        Seed = Random.value * 1337.7f;
		lifetime = 5f + (Random.value * 3f);
    }
}

public class NumberRenderer : MonoBehaviour
{
    [SerializeField]private SpriteRenderer m_SpritePrefab;

    public Sprite[] m_NumberSprites;

    List<SpookyNumber> m_Numbers = new List<SpookyNumber>();

    public void RefreshNumbers(int[] numbers, Vector2Int[] positions)
    {
        for (int i = 0; i < numbers.Length; i++)
        {
            SpookyNumber number = new SpookyNumber();
            number.m_SpriteRenderer = Instantiate(m_SpritePrefab);
            number.m_SpriteRenderer.transform.parent = transform;
            number.m_RootPosition = number.m_SpriteRenderer.transform.position = (Vector2)positions[i];
            // Counts run from 1 to 8, so m_NumberSprites needs entries up to index 8.
            number.m_SpriteRenderer.sprite = m_NumberSprites[numbers[i]];
            m_Numbers.Add(number);
        }
    }

    private void Start()
    {
        
    }

    private void Update()
    {
        if (m_Numbers.Count > 0)
        {
            for (int i = 0; i < m_Numbers.Count; i++)
            {
                m_Numbers[i].m_SpriteRenderer.transform.position = m_Numbers[i].m_RootPosition +
                    new Vector3(Mathf.PerlinNoise(m_Numbers[i].Seed + Time.time, 0.0f),
                    Mathf.PerlinNoise(0.0f, m_Numbers[i].Seed + Time.time), 0.0f) * 0.1f;

                m_Numbers[i].lifetime -= Time.deltaTime;

				if (m_Numbers [i].lifetime < 1) {
					Color tempColour = m_Numbers [i].m_SpriteRenderer.color;
					// Alpha equals the remaining life, so 0.4 seconds left gives an alpha of 0.4.
					tempColour.a = m_Numbers [i].lifetime;
					m_Numbers [i].m_SpriteRenderer.color = tempColour;
				}

				if (m_Numbers[i].lifetime < 0) {
					Destroy (m_Numbers [i].m_SpriteRenderer.gameObject);
					m_Numbers.RemoveAt (i);
					// Steps back so the element shifted into slot i is not skipped.
					i--;
				}
			}
        }
    }
}
