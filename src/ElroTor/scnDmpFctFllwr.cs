/*
 * Moves an object along a route by making its route distance pfPkmTot follow a source object's
 * distance plus a fixed gap, through a damped spring solved in closed form. vSetSourceObj records
 * the gap and seeds the solver state. Update measures this object's speed and then calls
 * vApplyPositionalSpring. That method solves the spring on the x axis of vectors built from route
 * distances, scales and clamps the result in the source's local frame, writes pfPkmTot and places
 * the transform through pscRoute. The result also sets pfDeltaSpeed_ms, which picks the light skin
 * in vSetTL, while FixedUpdate passes the measured speed to the wheel animator.
 */
using UnityEngine;
using System;

namespace ElroTor{
    public partial class scnDmpFctFllwr: kCarValues {

        /// <summary>
        /// Follower component on the source whose pfPkmTot is tracked; vSetSourceObj finds it with
        /// GetComponentInParent, while Update, when it is still null, looks only on the source
        /// transform itself.
        /// </summary>
        [SerializeField] private scnDmpFctFllwr gkCValsSourceObj;    // scnDmpFctFllwr script parent
        [SerializeField] private scpCarAnimatorCtr gscAnimator;
        private Vector3 gv3MyVelocity_ms;					                    // velocity
        private float gfMyVelocity_ms;					                        // velocity
        private float gfMyVelocityOld_ms;					                        // velocity
        private scpCarSetSkin gscSkin;                                      // car traffic factions script
        private float gfDeltaSpeedOld_ms;                             //  speed
        private Transform gtMe;
        /// <summary>
        /// Route distance as a vector from the previous frame, seeded in Start so the first speed
        /// measured covers only one frame.
        /// </summary>
        private Vector3 gv3MyLastPosition;

        /// <summary>
        /// Inspector settings for the spring plus solver values carried between frames; the solver
        /// fields are not saved with the scene and are seeded by vSetSourceObj.
        /// </summary>
        [Serializable] public class KPositionalSpringTweaksAndState {

            //================ USER CONTROLLABLE ===============

            [Tooltip("The object to copy the motion from via the spring.")]
            public Transform ptSourceObject;
            public bool pbDstConfort;

            [Tooltip("Damping criticality: 0..1-under damped, 1-critically damped, >1-over-damped. See http://en.wikipedia.org/wiki/Damping")]
            public float pfDampingCriticality = 1f;

            /// <summary>
            /// Natural frequency per axis passed to vDampedSpringGeneralSolution; vSetup multiplies
            /// it once by pfSprElasticity in Start, and only the x value is read by the solver
            /// loop.
            /// </summary>
            [Tooltip("The higher the value the faster motion copying will be. In units of 1/second, roughly.")]
            public Vector3 pv3SprElasticity = new Vector3(1f, 1f, 1f);

            /// <summary>
            /// When true the solve subtracts the source's velocity from the spring velocity and
            /// adds it back afterwards, and adds the source's last move to the displacement, so the
            /// spring works relative to the moving source.
            /// </summary>
            [Tooltip("If true the spring will be applied in the target object's r.f. This is good for objects that normally move as opposed to stay still.")]
            public bool pbApplySpringInMovingReferenceFrame = true;

            [ Serializable]
            public class KScalesAndLimits {
                /// <summary>
                /// Applied in the source's local frame after the solve: the displacement is
                /// multiplied by v3DisplacementScale, then clamped between v3DisplacementMin and
                /// v3DisplacementMax; the defaults leave it unchanged.
                /// </summary>
                public Vector3 v3DisplacementScale = Vector3.one;
                public Vector3 v3DisplacementMax = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
                public Vector3 v3DisplacementMin = new Vector3(float.MinValue, float.MinValue, float.MinValue);
            }
            [Tooltip("Advanced settings")]
            public KScalesAndLimits pkScalesAndLimits = new KScalesAndLimits();

            //================= SOLVER STATE =====================    

            [NonSerialized] public Vector3 pv3FrozenWorldlOffset = Vector3.zero;
            [NonSerialized] public Vector3 pv3SpringVelocity = Vector3.zero;
            [NonSerialized] public Vector3 pv3LastSourcePosition;
            /// <summary>
            /// Spring position before scaling and clamping, so the next solve continues from the
            /// unclamped result.
            /// </summary>
            [NonSerialized] public Vector3 pv3LastPosition;

            public enum eFreezeType {
                eDONT_FIX_INITIAL_RELATIVE_POSITION,
                eIN_WORLD_FRAME,
                eIN_SOURCE_LOCAL_FRAME}
        };

        public KPositionalSpringTweaksAndState pkPositionalSpring = new KPositionalSpringTweaksAndState();   //  spring Tweaks And State


        void Awake() {
            gtMe = transform;   
            gscSkin = GetComponent<scpCarSetSkin>(); 
        }

        void Start() {
            gv3MyLastPosition = v3Pk2Vector3( pfPkmTot);
            vSetup();

            if (pkPositionalSpring.ptSourceObject == null) {
                Debug.LogWarning(name + " scnDmpFctFllwr: you need to set pkPositionalSpring.ptSourceObject for the component to have any affect.");
                return;
            }
            vSetSourceObj(pkPositionalSpring.ptSourceObject);
        }

        public void Update(){
            if (gkCValsSourceObj == null) {
                if (pkPositionalSpring.ptSourceObject == null) {
                    return;
                }
                gkCValsSourceObj = pkPositionalSpring.ptSourceObject.GetComponent<scnDmpFctFllwr>();
            }

            // A paused game (time scale zero) gives a zero deltaTime: nothing moves, and the
            // velocities below, which divide by it, are left as they were.
            if (Time.deltaTime == 0f) {
                return;
            }

            // Velocity comes from the change in route distance since last frame.
            gv3MyVelocity_ms = (v3Pk2Vector3( pfPkmTot) - gv3MyLastPosition)/Time.deltaTime;
            gfMyVelocity_ms = gv3MyVelocity_ms.magnitude;
            gv3MyLastPosition = v3Pk2Vector3( pfPkmTot );

            vApplyPositionalSpring(Time.deltaTime);                     // always used
        }

        /// <summary>
        /// Wheel speed is a tenth of gfMyVelocity_ms; the animator enables wheel animation only
        /// above 0.01, so speeds of 0.1 or less stop the wheels.
        /// </summary>
        public void FixedUpdate() { 
            gscAnimator.vSetAnimatorWheels(gfMyVelocity_ms * 0.1f);
        }

        /// <summary>
        /// Multiplies the Inspector elasticity by the inherited pfSprElasticity (e.g. 2 and 1.5
        /// give 3 on x) and clears both speeds; Start is its only caller, so the scaling is not
        /// repeated when the source changes.
        /// </summary>
        private void vSetup() {
            pkPositionalSpring.pv3SprElasticity *= pfSprElasticity;
            gfMyVelocity_ms =  0f;
            gfMyVelocityOld_ms = 0f;
        }

        //------------------PUBLIC INT
		public void vSetSourceObj(Transform t_SourceObj) {
			pkPositionalSpring.ptSourceObject = t_SourceObj;
			if (pkPositionalSpring.ptSourceObject == null) {
				Debug.LogWarning(name + " scnDmpFctFllwr: you need to set pkPositionalSpring.ptSourceObject for the component to have any affect.");
				return;
			}
            gkCValsSourceObj = t_SourceObj.GetComponentInParent<scnDmpFctFllwr>();

            if( gkCValsSourceObj == null){
                Debug.LogWarning(name + " > " + t_SourceObj.name + " no scnDmpFctFllwr script");
                return;
            }

			// Example: this object at 120 and the source at 100 give an offset of 20, so the
			// target stays 120 while the source stays put.
			pkPositionalSpring.pv3FrozenWorldlOffset = v3Pk2Vector3( pfPkmTot ) - v3Pk2Vector3( gkCValsSourceObj.pfPkmTot );
			// Seeding both saved positions with this object's own distance makes the first frame's
			// source velocity and displacement zero when the source has not moved, because the
			// target equals that distance.
			pkPositionalSpring.pv3LastSourcePosition = v3Pk2Vector3( pfPkmTot ); // use current position as last source position to start out with
			pkPositionalSpring.pv3LastPosition = v3Pk2Vector3( pfPkmTot );
		}
        
        /// <summary>
        /// Returns 1 plus kVars.pfDstCfte times the speed as a fraction of 33.333336 m/s; e.g. at
        /// 33.333336 m/s with pfDstCfte 0.5 the result is 1.5, and at 0 it is 1.
        /// </summary>
        public float fSpeed2Dst(float f_Speed_ms ){
            float f_Dst = 1f;

            f_Dst += kVars.pfDstCfte * (f_Speed_ms/33.333336f);      // más de 120 km/h
            
            return f_Dst;
        }
    
        /// <summary>
        /// Moves pfPkmTot toward the target, the offset plus the source's route distance. eRigid
        /// snaps to it, while the other types run the closed-form spring, scale and clamp, then
        /// write the distance and place the transform.
        /// </summary>
        private void vApplyPositionalSpring( float f_DeltaT_s ) {
 
            if( pkPositionalSpring.ptSourceObject == null ) {
                return;
            }
            if(gkCValsSourceObj == null ){
                return;
            }

            float f_Dst = 1.0f;

            // 2) calculate new source position.
            Vector3 v3NewSourcePosition = f_Dst * pkPositionalSpring.pv3FrozenWorldlOffset + v3Pk2Vector3( gkCValsSourceObj.pfPkmTot );


            // eRigid places the object exactly on the target; it skips the spring and leaves both
            // saved positions and the spring velocity as they were.
            if (peMotionCopyingType == E_MotionType.eRigid) {    // solo para posicionar cuerpo por delante (old car body 370)
				pfPkmTot = v3NewSourcePosition.x;
				gtMe.position = pscRoute.v3GetPathPosTot(v3NewSourcePosition.x, out piWPCurr, out pfPkmPar);
            } else {

            // 4) Spring.

            // use semi-implicit Euler (aka Symplectic Euler aka Newton-Stormer-Verlet) formulation
            // v = v + a*t          // update velocity by acceleration
            // x = x + v*t          // update position by velocity

            // calculate source velocity
                    Vector3 v3SourceVelocity =  (v3NewSourcePosition - pkPositionalSpring.pv3LastSourcePosition ) / f_DeltaT_s; // speed of receptor

                    Vector3 v3SourcePosition = v3NewSourcePosition;                       // Destino receptor

            // Displacement is where the spring ended last frame minus the new target; e.g. last
            // position 118 and target 120 give -2, two units behind.
            Vector3 v3DisplacementToSolve = pkPositionalSpring.pv3LastPosition - v3SourcePosition;

            // Adding the source's move turns the displacement into last position minus last
            // target, so the spring carries its previous offset along with the source instead of
            // being stretched by the move.
            if( pkPositionalSpring.pbApplySpringInMovingReferenceFrame ){    // Solo si es aplicable (en coche no)
                v3DisplacementToSolve += v3NewSourcePosition-pkPositionalSpring.pv3LastSourcePosition;
            }

            Vector3 v3SolutionDisplacement = Vector3.zero;
            // Only index 0 (x) is solved, since route distances live in x; y and z of the solution
            // stay zero and their spring velocities are never changed.
            for (int i=0;i<1;i++){
                float f_OutDisplacement; float f_OutVelocity;
                float f_InDisplacement = v3DisplacementToSolve[i];
                // Subtracting the source velocity here and adding it back after the solve keeps
                // pv3SpringVelocity in world terms while the solver works relative to the source.
                float f_InVelocity = pkPositionalSpring.pv3SpringVelocity[i] - (pkPositionalSpring.pbApplySpringInMovingReferenceFrame ? v3SourceVelocity[i] : 0f);
                vDampedSpringGeneralSolution( out f_OutDisplacement, out f_OutVelocity , f_InDisplacement, f_InVelocity, f_DeltaT_s, pkPositionalSpring.pfDampingCriticality, pkPositionalSpring.pv3SprElasticity[i] );
                v3SolutionDisplacement[i] = f_OutDisplacement;
                pkPositionalSpring.pv3SpringVelocity[i] = f_OutVelocity + (pkPositionalSpring.pbApplySpringInMovingReferenceFrame ? v3SourceVelocity[i] : 0f);  // In esp Rf take into account source Vel
            }

            pkPositionalSpring.pv3LastPosition = v3SourcePosition + v3SolutionDisplacement;

            // apply spring displacement in source local reference frame by transforming it from local to global.
            Vector3 v3SolutionDisplacementInSourceFrame = pkPositionalSpring.ptSourceObject.InverseTransformDirection( v3SolutionDisplacement );

            // Pay attention to the target object scale. It often messes up physics / collision checks.
            v3SolutionDisplacementInSourceFrame = Vector3.Scale (v3SolutionDisplacementInSourceFrame, pkPositionalSpring.pkScalesAndLimits.v3DisplacementScale);

            // finally perform clamping
            v3SolutionDisplacementInSourceFrame = Vector3.Min (v3SolutionDisplacementInSourceFrame, pkPositionalSpring.pkScalesAndLimits.v3DisplacementMax);
            v3SolutionDisplacementInSourceFrame = Vector3.Max (v3SolutionDisplacementInSourceFrame, pkPositionalSpring.pkScalesAndLimits.v3DisplacementMin);

            // transform back into global space                    
            Vector3 v3AfterScalingSolutionDisplacement = pkPositionalSpring.ptSourceObject.TransformDirection( v3SolutionDisplacementInSourceFrame );                    

            // calculate new position (make sure this calculation also takes into account the transformations optionally done during the spring calculation as well) 
            Vector3 v3NewPosition =  v3SourcePosition + v3AfterScalingSolutionDisplacement ;

			// Forward speed from this frame's move, never negative; e.g. new x 101 from 100 with a
			// 0.02 s deltaTime gives 50, while a backward step gives 0.
			pfDeltaSpeed_ms = Mathf.Max( 0f, ( v3NewPosition.x - pfPkmTot )/Time.deltaTime);

			// update our position
				switch (peMotionCopyingType) {


				// eDamped and eTrain follow the spring result in both directions along the route;
				// a change of waypoint turns the object to face the waypoint now in piWPCurr.
				case E_MotionType.eDamped:
				case E_MotionType.eTrain: {

                        pfPkmTot = v3NewPosition.x;

						int i_WPCurrenOld = piWPCurr;
						gtMe.position = pscRoute.v3GetPathPosTot(pfPkmTot, out piWPCurr, out pfPkmPar);
						if (i_WPCurrenOld != piWPCurr) {
							vFrontView();
						}

					}
					break;
					
				// eCar keeps the larger of the new and current distance, so the car never moves
				// backwards along the route even if the spring result is behind it.
				case E_MotionType.eCar: {

                        pfPkmTot = Mathf.Max( v3NewPosition.x, pfPkmTot );

						int i_WPCurrenOld = piWPCurr;
						gtMe.position = pscRoute.v3GetPathPosTot(pfPkmTot, out piWPCurr, out pfPkmPar);
						if (i_WPCurrenOld != piWPCurr) {
							vFrontView();
						}
					}
					break;

				};

				vSetTL();
	
				// remember last frame positions
				pkPositionalSpring.pv3LastSourcePosition = v3NewSourcePosition;
			}
		}

        /// <summary>
        /// Picks the light skin from the change in pfDeltaSpeed_ms: steady within 0.1 while moving
        /// is green, stopped is red, slowing is yellow and speeding up is green; e.g. 5.0 then 5.05
        /// is green, 5 then 3 yellow, 3 then 5 green.
        /// </summary>
        void vSetTL() { 
            if(gscSkin == null ){
                return;
            }

            if(kVars.pbModeTL){
                if( Mathf.Abs( pfDeltaSpeed_ms -  gfDeltaSpeedOld_ms ) < 0.1f && pfDeltaSpeed_ms > 0f ){
                    gscSkin.vSetSkinTL(kVars.E_ModeTL.eGreen);
                }
                else   if( pfDeltaSpeed_ms == 0f ){
                    gscSkin.vSetSkinTL(kVars.E_ModeTL.eRed);
                }
                else   if( gfDeltaSpeedOld_ms >  pfDeltaSpeed_ms ){
                    gscSkin.vSetSkinTL(kVars.E_ModeTL.eYellow);
                }
                else{
                    gscSkin.vSetSkinTL(kVars.E_ModeTL.eGreen);
                }
            }
            else{
                gscSkin.vSetSkinTL(kVars.E_ModeTL.eNone);
            }
            
            // Stored even when pbModeTL is off, so turning the mode on compares against the last
            // real value.
            gfDeltaSpeedOld_ms = pfDeltaSpeed_ms;
        }

		/// <summary>
		/// Route distance goes into x with y and z zero, so vector spring and offset math act on
		/// that one axis.
		/// </summary>
		private Vector3 v3Pk2Vector3(float f_Pk) {
			return new Vector3(f_Pk, 0f, 0f);
		}

        public void vFrontView(){
            if (pscRoute != null){
                gtMe.LookAt(pscRoute.v3GetWPPos(piWPCurr));
            }
        }

		//====== ASSERT and LOGS
		public static void vAssert( bool b_Condition, string sz_Text )
		{
			if( !b_Condition )
			{
				Debug.LogWarning( "Assertion failed: " + sz_Text );
			}
			return;
		}
		
		public static void vAssert( bool b_Condition )
		{
			vAssert( b_Condition, string.Empty );
		}

        /// <summary>
        /// Returns two unit vectors perpendicular to v3_Vec0 and to each other, without v3_Vec0
        /// itself. The crossing axis is never the dominant component's axis, so the first cross
        /// product stays away from zero; e.g. (1,0,0) gives (0,0,1) then (0,-1,0).
        /// </summary>
        public static Vector3[] av3MakeOrthonormalBasis(Vector3 v3_Vec0)
        {
            vAssert(v3_Vec0.magnitude > 0.000001f);
            Vector3[] av3 = new Vector3[2];

            float f_X = Mathf.Abs(Vector3.Dot(v3_Vec0, Vector3.right));
            float f_Y = Mathf.Abs(Vector3.Dot(v3_Vec0, Vector3.up));
            float f_Z = Mathf.Abs(Vector3.Dot(v3_Vec0, Vector3.forward));
            if (f_X >= f_Y && f_X >= f_Z)
            {
                av3[0] = Vector3.Cross(v3_Vec0, Vector3.up).normalized;
            }
            else if (f_Y >= f_X && f_Y >= f_Z)
            {
                av3[0] = Vector3.Cross(v3_Vec0, Vector3.forward).normalized;
            }
            else
            {
                av3[0] = Vector3.Cross(v3_Vec0, Vector3.right).normalized;
            }
            av3[1] = Vector3.Cross(v3_Vec0, av3[0]).normalized;

            return av3;
        }

        public static Quaternion qConjugate( Quaternion q_Rot )
        {
            return new Quaternion( -q_Rot.x, -q_Rot.y, -q_Rot.z, q_Rot.w );
        }

        /// <summary>
        /// Angle in radians (0..PI, the shorter way round) and unit axis of a unit quaternion; a
        /// rotation near zero gives angle 0 and the x axis.
        /// </summary>
        public static void vToAngleAndAxis( out float f_AngleRadians, out Vector3 v3_Axis, Quaternion q_Rot )
        {
            // q and -q are the same rotation; flipping to w >= 0 keeps the angle within PI.
            if( q_Rot.w < 0f ) q_Rot = new Quaternion( -q_Rot.x, -q_Rot.y, -q_Rot.z, -q_Rot.w );
            float f_W = Mathf.Clamp( q_Rot.w, -1f, 1f );
            f_AngleRadians = 2f * Mathf.Acos( f_W );
            float f_S = Mathf.Sqrt( 1f - f_W * f_W );
            v3_Axis = f_S < 1e-6f ? Vector3.right : new Vector3( q_Rot.x, q_Rot.y, q_Rot.z ) / f_S;
        }

        /// <summary>
        /// Rotation divided by time: e.g. 90 degrees about up over 0.5 s gives pi rad/s about up.
        /// Passing 1/k as f_T scales the rotation vector by k, which the rotational spring solver
        /// relies on.
        /// </summary>
        public static Vector3 v3ToAngularVelocity( Quaternion q_D, float f_T )
        {			
            float f_Angle; Vector3 v3_Axis;
            vToAngleAndAxis( out f_Angle, out v3_Axis, q_D );
            return f_Angle/f_T * v3_Axis;
        }

        public static Vector3 v3ToAngularVelocity( Quaternion q_Now, Quaternion q_Before, float f_T )
        {
            Quaternion q_D = q_Now * qConjugate( q_Before );
            return v3ToAngularVelocity( q_D, f_T );
        } 

        public static Quaternion qToQuaternion( float f_AngleRadians, Vector3 v3_Axis )
        {
            Vector3 v3_N = v3_Axis.normalized;
            float f_S = Mathf.Sin( f_AngleRadians * 0.5f );
            return new Quaternion( v3_N.x * f_S, v3_N.y * f_S, v3_N.z * f_S, Mathf.Cos( f_AngleRadians * 0.5f ) );
        }	

        public static Quaternion qQuaternionScale( Quaternion q_Rot, float f_Power )
        {
            float f_AngleRadians; Vector3 v3_Axis;
            vToAngleAndAxis( out f_AngleRadians, out v3_Axis, q_Rot );
            return qToQuaternion( f_AngleRadians*f_Power, v3_Axis );
        }

        /// <summary>
        /// The first local holds the full angle |omega|·t, halved inside Sin and Cos; e.g. omega
        /// (0, pi, 0) over 0.5 s gives 90 degrees about up. Angles at or below 1e-15 return
        /// identity without normalizing a zero vector.
        /// </summary>
        public static Quaternion qToQuaternionFromAngularVelocityAndTime( Vector3 v3_Omega, float f_Time )
        {
            float f_ThetaOver2 = v3_Omega.magnitude * f_Time;
            if( Mathf.Abs( f_ThetaOver2 ) > 1e-15f )
            {
                Vector3 v3_N = v3_Omega.normalized;
                float f_S = Mathf.Sin( f_ThetaOver2 * 0.5f );
                return new Quaternion( v3_N.x * f_S, v3_N.y * f_S, v3_N.z * f_S, Mathf.Cos( f_ThetaOver2 * 0.5f ) );
            } 
            else
            {
                return Quaternion.identity;			
            }
        }

        //------------ damped oscilator

        public static void vDampedSpringGeneralSolution( out float f_NewX, out float f_NewV, float f_CurrentX, float f_CurrentV, float f_Time, float f_Criticality, float f_NaturalFrequency )
        {
            // Advances a damped spring x'' + 2ζωx' + ω²x = 0 in closed form by f_Time from
            // position f_CurrentX and velocity f_CurrentV, choosing the critical, under-damped or
            // over-damped formula by f_Criticality (ζ) and f_NaturalFrequency (ω). Out-of-range
            // inputs are replaced, not rejected.
            if (f_Criticality < 0f)
            {
                Debug.LogWarning("criticality must be >= 0. Using 0.");
                f_Criticality = 0f;
            }

            if (f_NaturalFrequency <= 0f)
            {
                Debug.LogWarning("natural frequency must be > 0. Using 1.");
                f_NaturalFrequency = 1f;
            }

            // Exact equality picks the critical branch; a value like 0.9999 uses the under-damped
            // formulas, where f_Wd tends to zero and f_B grows large.
            if (f_Criticality == 1f)
            {
                // Example: ω 1, x -2, v 0, t 0.02 gives f_C2 -2, f_E about 0.980, new x about
                // -1.9996 and new v about 0.039, moving toward zero.
                float f_WT = f_NaturalFrequency * f_Time;
                float f_E = Mathf.Exp(-f_WT);
                float f_C1 = f_CurrentX;
                float f_C2 = f_CurrentV + f_NaturalFrequency * f_CurrentX;
                f_NewX = f_E * (f_C1 + f_C2 * f_Time);
                f_NewV = f_E * (f_C2 * (1f - f_WT) - f_NaturalFrequency * f_C1);
            }
            else if (f_Criticality < 1f)
            {
                // Example with ζ 0 and ω 1: no decay, f_Wd 1, and x 1, v 0 after t pi/2 gives new
                // x 0 and new v -1, a quarter swing.
                float f_Wd = f_NaturalFrequency * Mathf.Sqrt(1f - f_Criticality * f_Criticality);
                float f_A = f_CurrentX;
                float f_Za = f_Criticality * f_NaturalFrequency;
                float f_B = (1f / f_Wd) * (f_Za * f_CurrentX + f_CurrentV);
                float f_E = Mathf.Exp(-f_Za * f_Time);
                float f_WdT = f_Wd * f_Time;
                float f_Cos = Mathf.Cos(f_WdT);
                float f_Sin = Mathf.Sin(f_WdT);

                f_NewX = f_E * (f_A * f_Cos + f_B * f_Sin);
                f_NewV = f_E * (f_Cos * (f_B * f_Wd - f_Za * f_A) - f_Sin * (f_A * f_Wd + f_B * f_Za));
            }
            else
            {
                float f_Za = f_NaturalFrequency;
                float f_Zeta = f_Criticality;

                // Over-damped: two real decay rates f_S1 > f_S2, both negative, so both terms
                // shrink; e.g. zeta 2, w 1 gives about -0.27 and -3.73.
                float f_Root = Mathf.Sqrt(f_Zeta * f_Zeta - 1f);
                float f_S1 = f_Za * (f_Root - f_Zeta);
                float f_S2 = -f_Za * (f_Root + f_Zeta);
                // f_A and f_B are chosen so f_A + f_B equals the start position and f_S1·f_A +
                // f_S2·f_B equals the start velocity.
                float f_B = (f_S1 * f_CurrentX - f_CurrentV) / (f_S1 - f_S2);
                float f_A = f_CurrentX - f_B;

                float f_Exp1 = Mathf.Exp(f_S1 * f_Time);
                float f_Exp2 = Mathf.Exp(f_S2 * f_Time);

                float f_Power1 = f_A * f_Exp1;
                float f_Power2 = f_B * f_Exp2;
                f_NewX = f_Power1 + f_Power2;
                f_NewV = f_S1 * f_Power1 + f_S2 * f_Power2;
            }
        }

        /// <summary>
        /// Rotational form of the same solution: the offset is a quaternion and velocities are
        /// angular velocity vectors. Scaling a rotation uses qQuaternionScale, k times a rotation
        /// as a vector uses v3ToAngularVelocity(q, 1/k), and sums of rotations become quaternion
        /// products.
        /// </summary>
        public static void vDampedSpringGeneralSolution( out Quaternion q_NewX, out Vector3 v3_NewV, Quaternion q_CurrentX, Vector3 v3_CurrentV, float f_Time, float f_Criticality, float f_NaturalFrequency )
        {              
            if (f_Criticality < 0f)
            {
                Debug.LogWarning("criticality must be >= 0. Using 0.");
                f_Criticality = 0f;
            }

            if (f_NaturalFrequency <= 0f)
            {
                Debug.LogWarning("natural frequency must be > 0. Using 1.");
                f_NaturalFrequency = 1f;
            }

            if ( f_Criticality == 1f ) {
                float f_WT = f_NaturalFrequency * f_Time;
                float f_E = Mathf.Exp( -f_WT );				
                Quaternion q_C1 = q_CurrentX;
                Vector3 v3_C2 = v3_CurrentV + v3ToAngularVelocity( q_CurrentX, ( 1f / f_NaturalFrequency ) );
                q_NewX = qQuaternionScale( qToQuaternionFromAngularVelocityAndTime( v3_C2, f_Time ) * q_C1, f_E );
                v3_NewV = f_E * ( v3_C2 * ( 1f - f_WT ) - v3ToAngularVelocity( q_C1, ( 1f / f_NaturalFrequency ) ) );
            } else if ( f_Criticality < 1f ) {
                float f_Wd = f_NaturalFrequency * Mathf.Sqrt( 1f-f_Criticality*f_Criticality );
                Quaternion q_A = q_CurrentX;
                float f_Za = f_Criticality * f_NaturalFrequency;
                Vector3 v3_B = ( 1f / f_Wd ) * ( v3ToAngularVelocity( q_CurrentX, ( 1f / f_Za ) ) + v3_CurrentV );
                float f_E = Mathf.Exp( -f_Za*f_Time );
                float f_WdT = f_Wd * f_Time;
                float f_Cos = Mathf.Cos( f_WdT );
                float f_Sin = Mathf.Sin( f_WdT );

                q_NewX = qQuaternionScale( qToQuaternionFromAngularVelocityAndTime( v3_B, f_Sin ) * qQuaternionScale( q_A, f_Cos ), f_E );
                v3_NewV = f_E * ( f_Cos * ( v3_B * f_Wd - v3ToAngularVelocity( q_A, ( 1f / f_Za ) ) ) - f_Sin * ( v3ToAngularVelocity( q_A, ( 1f / f_Wd ) ) + v3_B * f_Za ) );
            } else {	
                float f_Za = f_NaturalFrequency;
                float f_Zeta = f_Criticality;

                float f_Root = Mathf.Sqrt( f_Zeta*f_Zeta-1f );
                float f_S1 = f_Za * ( f_Root - f_Zeta );
                float f_S2 = -f_Za * ( f_Root + f_Zeta );
                Vector3 v3_J = v3ToAngularVelocity( q_CurrentX, 1f / f_S1  );
                Vector3 v3_B = ( v3_J - v3_CurrentV ) / ( f_S1 - f_S2 );
                Quaternion q_A = q_CurrentX * qConjugate( qToQuaternionFromAngularVelocityAndTime( v3_B, 1f ) );
                float f_Exp12 = Mathf.Exp( f_S1*f_Time );
                float f_Exp22 = Mathf.Exp( f_S2*f_Time );
                Quaternion q_Power1 = qQuaternionScale( q_A, f_Exp12 );                    
                Vector3 v3_Power12 = v3ToAngularVelocity( q_A, ( 1f / f_Exp12 ) );
                Vector3 v3_Power22 = v3_B * f_Exp22;
                Quaternion q_Power2 = qToQuaternionFromAngularVelocityAndTime( v3_B, f_Exp22 );

                q_NewX = q_Power2 * q_Power1;
                v3_NewV = f_S1 * v3_Power12 + f_S2 * v3_Power22;
            }                
        }
    }
}
