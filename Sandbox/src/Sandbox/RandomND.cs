/*
 * Generates bell-shaped random floats around 0.5 with the Marsaglia polar method, drawing each
 * coordinate from its own System.Random and caching the second value of each pair; Range maps
 * these floats to integers clustered mid-range.
 */
using UnityEngine;
using System;

namespace Sandbox {
    public class RandomND {
        public static RandomND instance;

        private int iset;
        private float gset;

        System.Random r1;
        System.Random r2;

        /// <summary>
        /// Only the first instance is seeded; later ones keep null generators until Range creates
        /// them.
        /// </summary>
        public RandomND() {
            if( instance == null ) {
                instance = this;
                this.r1 = new System.Random( ( int )( DateTime.Now.Ticks ) & 0xffff );
                this.r2 = new System.Random( ~( ( int )( DateTime.Now.Ticks ) & 0xffff ) );
                this.iset = 0;
            }
        }
        public float Next() {
            if( iset == 0 ) {
                float v1, v2, r;

                do {
                    v1 = 2.0f * ( float )this.r1.NextDouble() - 1.0f;
                    v2 = 2.0f * ( float )this.r2.NextDouble() - 1.0f;
                    r = v1 * v1 + v2 * v2;
                } while( r >= 1.0 || r == 0.0 );

                float fac = Mathf.Sqrt( -2.0f * Mathf.Log( r ) / r );
                // Scaling each normal deviate z into (1 + z/6)/2 gives mean 0.5 and deviation
                // 1/12; e.g. v1 0.6, v2 0 gives fac about 2.38, gset about 0.619 and a returned
                // 0.5.
                this.gset = ( 1.0f + v1 * fac / 6.0f ) * 0.5f;
                this.iset = 1;
                return ( 1.0f + v2 * fac / 6.0f ) * 0.5f;
            } else {
                this.iset = 0;
                return this.gset;
            }
        }

        public int Range( int min, int max ) {
            if( r1 == null ) {
                r1 = new System.Random( ( int )( DateTime.Now.Ticks ) & 0xffff );
            }
            if( r2 == null ) {
                r2 = new System.Random( ~( ( int )( DateTime.Now.Ticks ) & 0xffff ) );
            }
            if( r1 == null || r2 == null ) {
                return ( max - min ) / 2;
            } else {
                float v;
                do {
                    v = Next();
                } while( v < 0.0f || v >= 1.0f );
                // E.g. min 0, max 10 and v 0.619 give 6; max itself is never returned.
                return ( Mathf.FloorToInt( min + v * ( max - min ) ) );
            }
        }
    }

}
