/*
 * Shows the player's health as a row of particle-system blocks, one per point of maximum health,
 * and animates them when health changes. Init must run first: it builds and anchors the blocks,
 * records which ones are lit, and captures the first block's start size and color as the reference
 * for every later animation. StartFlame blanks the unlit blocks and plays them all. Update polls
 * health each frame and calls heal or damage, which start per-block coroutines and flip blockOn.
 * Hide and Show only touch lit blocks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GUIHealth : MonoBehaviour {

    public GameObject																HEALTH_BLOCK_PREFAB;

    private ParticleSystem[]												healthBlocks;
    private ParticleSystem													dissipation;
    private ParticleSystem													flareUp;

    /// <summary>
    /// blockOn[i] is true while block i counts as lit. heal, damage, Hide and Show all read it, so
    /// it must stay in step with the animations that have been started.
    /// </summary>
    private bool[]																	blockOn;
    private bool																		delegateCalled;
    private int																			prevHealth;
    private int																			maxHealth;

    private float																		iniSize;
    private Color																		iniColor;

    /// <summary>
    /// Shared scratch buffer, so setParticleColorAndSize changes at most five live particles per
    /// block, because GetParticles fills only up to the buffer's length.
    /// </summary>
    ParticleSystem.Particle[]											particleContainer			= new ParticleSystem.Particle[5];

    public void Init() {

        maxHealth																= PlayerMananger.Instance.MAX_HEALTH;
        prevHealth															= PlayerMananger.Instance.INITIAL_HEALTH;

        healthBlocks														= new ParticleSystem[maxHealth];
        blockOn																	= new bool[maxHealth];

        var root																	= transform.root;

        // Pixel offsets for the anchored layout. Block i spans horizontally from baseLeft +
        // i*(width+margin) to that value plus width; for example, block 2 spans 93 to 128, and
        // every block runs from 5 to 45 below the top edge.
        var top																		= 5;
        var baseLeft															= 17;
        var margin																= 3;
        var width																	= 35;
        var height																= 40;

        for ( var i = 0; i < maxHealth; i++ ) {

            var block = (GameObject)Instantiate( HEALTH_BLOCK_PREFAB );
            block.transform.parent										= transform;
            block.transform.localPosition							= Vector3.zero;
            block.transform.localScale								= Vector3.one;
            block.name																= "HealthBlock_" + i;

            var widget																= block.GetComponent<UIWidget>();

            {
                // Horizontal anchors are relative to the root's left edge (0) and vertical ones to
                // its top edge (1), so the row stays pinned to the top-left corner.
                widget.leftAnchor.target				= root;
                widget.leftAnchor.Set(0.0f, baseLeft + i * ( width + margin ));

                widget.topAnchor.target					= root;
                widget.topAnchor.Set(1.0f, -top);

                widget.bottomAnchor.target				= root;
                widget.bottomAnchor.Set(1.0f, -( top + height ) );

                widget.rightAnchor.target				= root;
                widget.rightAnchor.Set(0.0f, baseLeft + i * ( width + margin ) + width );

                widget.ResetAnchors();
            }

            healthBlocks[i]											= block.GetComponentInChildren<ParticleSystem>();

            // Blocks below the starting health begin lit; with an initial health of 3 out of 5,
            // blocks 0 to 2 are on.
            blockOn[i]													= i < prevHealth;
        }

        // The reference values are read from block 0, so Init needs a maxHealth of at least one.
        iniSize																	= healthBlocks[0].startSize;
        iniColor																= healthBlocks[0].startColor;
    }


    public void StartFlame() {

        var startColor													= new Color( 1.0f, 1.0f, 1.0f, 0.0f );
        var startSize													= 0.0f;

        for ( var i = 0; i < maxHealth; i++ ) {

            var block														= healthBlocks[i];

            // Unlit blocks get zero size and transparent white, both on their live particles and
            // as new start values, so they play invisibly until healed.
            if ( !blockOn[i] ) {
                setParticleColorAndSize(block, startColor, startSize);
                block.startColor										= startColor;
                block.startSize											= startSize;
            }

            healthBlocks[i].Play();
        }
    }

    public void Update( ) {
        var curHealth														= PlayerMananger.Instance.Health;

        // Work happens only when health changes, so several points lost in one frame are handled
        // by a single damage call.
        if ( curHealth != prevHealth ) {

            if ( curHealth > prevHealth ) {
                heal( curHealth );
            }
            else {
                damage( curHealth );
            }

            prevHealth													= curHealth;
        }
    }

    public void Hide() {

        var hiddenColor													= new Color( 1.0f, 1.0f, 1.0f, 0.0f );

        for ( var i = 0; i < maxHealth; i++ ) {
            var block														= healthBlocks[i];
            if ( blockOn[i] ) {
                setParticleColorAndSize(block, hiddenColor, iniSize);
                block.startColor										= hiddenColor;
                block.startSize											= iniSize;
            }
        }
    }

    public void Show() {

        for ( var i = 0; i < maxHealth; i++ ) {
            var block														= healthBlocks[i];
            if ( blockOn[i] ) {
                setParticleColorAndSize(block, iniColor, iniSize);
                block.startColor										= iniColor;
                block.startSize											= iniSize;
            }
        }
    }

    private void heal( int newHealth ) {

        for ( var i = 0; i < maxHealth; i++ ) {
            var block														= healthBlocks[i];
            // Lights every unlit block below the new health; going from 2 to 4 animates blocks 2
            // and 3.
            if ( newHealth > i && !blockOn[i] ) {
                StartCoroutine( healCoroutine( block ) );
                blockOn[i]												= true;
            }
        }
    }

    private void damage( int newHealth ) {
        for ( var i = 0; i < maxHealth; i++ ) {
            var block														= healthBlocks[i];
            // Clears every lit block at or above the new health; going from 4 to 1 animates blocks
            // 1, 2 and 3.
            if ( i >= newHealth && blockOn[i] ) {
                StartCoroutine( damageCoroutine( block ) );
                blockOn[i]												= false;
            }
        }
    }

    private IEnumerator healCoroutine( ParticleSystem block ) {
        // The block grows from a fifth of the reference size and fades in from transparent white
        // over 500 ms.
        var startSize													= iniSize * 0.2f;
        var endSize														= iniSize;
        var startColor													= new Color( 1.0f, 1.0f, 1.0f, 0.0f );
        var endColor													= iniColor;
        var t																	= 0.0f;
        var ms																= 500.0f;

        while ( t < 1.0f ) {
            // Each frame adds its share of 500 ms to t; a 16 ms frame adds 0.032, so the fade
            // takes about 32 frames. The assignments after the loop make the end state exact.
            t															+= SceneManager.RtDtMs / ms;

            var c														= Color.Lerp( startColor, endColor, t );
            var s														= Mathf.Lerp( startSize, endSize, t );

            setParticleColorAndSize(block, c, s);
            block.startColor										= c;
            block.startSize											= s;

            yield return null;
        }

        setParticleColorAndSize(block, endColor, endSize);
        block.startColor											= endColor;
        block.startSize												= endSize;
    }

    private IEnumerator damageCoroutine( ParticleSystem block ) {    

        var startSize													= iniSize;
        // The block swells to 2.25 times the reference size while fading out. Using t*t for color
        // keeps it visible early on, while sqrt(t) for size makes it swell quickly at first.
        var endSize														= iniSize * 2.25f;
        var startColor													= iniColor;
        var endColor													= new Color( 1.0f, 1.0f, 1.0f, 0.0f );
        var t																	= 0.0f;
        var ms																= 500.0f;

        while ( t < 1.0f ) {

            t															+= SceneManager.RtDtMs / ms;

            var c														= Color.Lerp( startColor, endColor, t * t );
            var s														= Mathf.Lerp( startSize, endSize, Mathf.Sqrt( t ) );

            setParticleColorAndSize(block, c, s);
            block.startColor										= c;
            block.startSize											= s;

            yield return null;
        }

        setParticleColorAndSize(block, endColor, endSize);
        // Live particles end transparent, while the start color returns to the reference and the
        // start size drops to zero, so newly emitted particles have no size.
        block.startColor											= startColor;
        block.startSize												= 0.0f;
    }

    private void setParticleColorAndSize(ParticleSystem ps, Color color, float size) {

        // Copies the block's live particles into the shared buffer, overwrites their color and
        // size, and writes back exactly count particles.
        var count															= ps.GetParticles( particleContainer );

        for ( int i = 0; i < count; i++ ) {
            particleContainer[i].color						= color;
            particleContainer[i].size							= size;
        }

        ps.SetParticles( particleContainer, count );
    }

}
