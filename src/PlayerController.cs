	/*
	 * Drives a 2D platformer character from gamepad input, moving its Rigidbody2D and choosing
	 * Spine animations for it. FixedUpdate detects ground, ledge edges and landings, and counts
	 * how long the player has been falling. Update plays the animation queue, stops all input
	 * handling outside the play state, and then handles walking, ladders, drop-through floors,
	 * jumps, dashes and vertical speed limits. newAnimation and addAnimation fill a queue that
	 * Update steps through as each Spine track finishes. While the player is shrunk through
	 * minimizeMaximize, getLittleAnimation swaps each requested animation for a small variant.
	 */
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.SceneManagement;
	using Rewired;
	using Spine.Unity;
	using Spine;

	public class PlayerController : MonoBehaviour
	{
	    #region SPINE ANIMATIONS
	    /// <summary>
	    /// Index 0 is the animation now playing. Update drops the front entry only when the track
	    /// has finished and more entries wait. The last entry is never removed, so Update replays
	    /// it again and again.
	    /// </summary>
	    public List<string> animationsToPlay;

		[SpineAnimation (dataField: "skeletonDataAsset")]
		public string animationIdle;

		[SpineAnimation (dataField: "skeletonDataAsset")]
		public string animationWalk;

		[SpineAnimation (dataField: "skeletonDataAsset")]
		public string animationWalkStart;

		[SpineAnimation (dataField: "skeletonDataAsset")]
		public string animationWalkEnd;

		[SpineAnimation (dataField: "skeletonDataAsset")]
		public string animationJump;

		[SpineAnimation (dataField: "skeletonDataAsset")]
		public string animationJumpStart;

		[SpineAnimation (dataField: "skeletonDataAsset")]
		public string animationJumpToFall;

		[SpineAnimation (dataField: "skeletonDataAsset")]
		public string animationLanding;

		[SpineAnimation (dataField: "skeletonDataAsset")]
		public string animationTalking;

		[SpineAnimation (dataField: "skeletonDataAsset")]
		public string animationFall;

		[SpineAnimation (dataField: "skeletonDataAsset")]
		public string animationDeath;

		[SpineAnimation (dataField: "skeletonDataAsset")]
		public string animationDeath2;

		[SpineAnimation (dataField: "skeletonDataAsset")]
		public string animationClimbUp;

		[SpineAnimation (dataField: "skeletonDataAsset")]
		public string animationClimbDown;

		[SpineAnimation (dataField: "skeletonDataAsset")]
		public string animationClimbIdle;

		[SpineAnimation (dataField: "skeletonDataAsset")]
		public string animationDash;

		[SpineAnimation (dataField: "skeletonDataAsset")]
		public string animationBorder;

		[SpineAnimation (dataField: "skeletonDataAsset")]
		public string animationUpgrade;

		[SpineAnimation (dataField: "skeletonDataAsset")]
		public string animationWalkInjured;

		[SpineAnimation (dataField: "skeletonDataAsset")]
		public string animationJumpInjured;

		[SpineAnimation (dataField: "skeletonDataAsset")]
		public string animationIdleInjured;

		[SpineAnimation (dataField: "skeletonDataAsset")]
		public string animationLittleWalk;

		[SpineAnimation (dataField: "skeletonDataAsset")]
		public string animationLittleIdle;

		[SpineAnimation (dataField: "skeletonDataAsset")]
		public string animationLittleDash;

		[SpineAnimation (dataField: "skeletonDataAsset")]
		public string animationLittleJump;

		[SpineAnimation (dataField: "skeletonDataAsset")]
		public string animationLittleDeath;

		[SpineAnimation (dataField: "skeletonDataAsset")]
		public string animationLittleDeath2;

		[SpineAnimation (dataField: "skeletonDataAsset")]
		public string animationLittleClimbUp;

		[SpineAnimation (dataField: "skeletonDataAsset")]
		public string animationLittleClimbDown;

		[SpineAnimation (dataField: "skeletonDataAsset")]
		public string animationLittleClimbIdle;

		public SkeletonAnimation	skeletonAnimation;
		public Spine.AnimationState	spineAnimationState;
		public Skeleton				skeleton;

		public string currentAnimation;
		/// <summary>
		/// Holds the name last sent to Spine. Update compares it with currentAnimation to tell a
		/// new request from the end of a finished loop.
		/// </summary>
		string lastAnimation;
	    #endregion
	    //You can launch the function newAnimation(string animation). To change animations.

		public static PlayerController instance;
		public GameObject[] Lights;
		public GameObject parachute;
		public Collider2D upCollider;

		//FOR SPINE ANIMATION
		private int jumpCount = 1;
		/// <summary>
		/// Works as a latch for the jump button: jump clears it and stopJump sets it again on
		/// release, so one press gives at most one jump.
		/// </summary>
		bool doubleJump = true;

		public float speed;
		public Vector2 maxVelocityY;
		public float ladderSpeed;
		public float jumpForce;
		public float dashSpeed;
		public float dashTime;
		public float dashCoolDownTime;
		public LayerMask playerMask;
		public Transform playerGround;

		public bool movingAllowed;
		public bool jumpingAllowed;
		public bool doubleJumpAllowed;
		public bool dashingAllowed;
		public bool passTroughAllowed;
		public bool passDoorsAllowed;
		public bool minimizeAllowed;
		public bool teleportAllowed;

		public bool isGrounded, isDashing, isJumping;
		public Rigidbody2D rb;
		/// <summary>
		/// dashDir is the skeleton's ScaleX at the moment the dash starts, so a dash keeps its
		/// direction whatever the stick does. dashCoolDown counts down in Update.
		/// </summary>
		float dashDir, dashCoolDown;
		/// <summary>
		/// While true, Update stops zeroing horizontal velocity and move ignores calls that are not
		/// forced.
		/// </summary>
		bool movingForced;

		public bool isOnLadder;
		public bool isLaddering;
		public GameObject ladder;
		public float savedGravity;
		public Collider2D groundPassTrough;
		float fallingTime = 0;
		public SFXManager sfx;
		public GameObject[] particles;

        /// <summary>
        /// These three values filter stick input. Input counts only when it is above 0.6 or larger
        /// than last frame's value, so a stick easing back to center does not move the player.
        /// </summary>
        bool changeLastMoveValue = false;
        float lastMoveValue = 0;
        float moveValue = 0;
        //Camera
        public float moveValueCam;

		Vector2 vel;
		Collider2D c2d;
		Collider2D[] c2ds;
		bool jumpJustPressed;
		bool jumpReleased;
		bool dashJustPressed;
		float xDirection;
		float yDirection;
		bool downJustPressed;
		bool left;
		bool right;

		/// <summary>
		/// Every Awake overwrites instance, so the most recently woken controller becomes the
		/// shared one.
		/// </summary>
		void Awake()
		{
			minimizerCounter = 0;
			instance = this;
			rb = GetComponent<Rigidbody2D>();
			sfx = GetComponentInChildren<SFXManager>();
		}

		// Use this for initialization
		void Start()
		{
			isGrounded = true;
			isDashing = false;
			movingForced = false;
			isJumping = false;
			dashCoolDown = 0;
			savedGravity = rb.gravityScale;
			c2ds = new Collider2D[1];

			//FOR SPINE ANIMATION
			if (!SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].movingAllowed)
			{
				parachute.SetActive(true);
				rb.gravityScale = 0.5f;
				newAnimation(animationFall);
			}
			else
			{
				if (SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].jumpingAllowed)
					newAnimation(animationIdle);
				else
					newAnimation(animationIdleInjured);
			}

			skeletonAnimation = GetComponentInChildren<SkeletonAnimation>();
			spineAnimationState = skeletonAnimation.AnimationState;
			skeleton = skeletonAnimation.Skeleton;

			if (SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].jumpingAllowed)
				skeleton.SetSkin("Base");
			else
				skeleton.SetSkin("Injured");

			// Matching lastAnimation here keeps Update from restarting the same animation on the
			// first frame.
			lastAnimation = currentAnimation;
			spineAnimationState.SetAnimation(0, currentAnimation, false);
		}

		void FixedUpdate()
		{
			Vector2 v;
			// Only while idle, two boxes 0.4 units left and right of the feet check for ground.
			// Ground on one side only means the player stands on a ledge, so the skeleton is
			// turned and the border animation plays. The edge check runs after the enemy-facing
			// step, so it wins over it.
			if (currentAnimation == animationIdle || currentAnimation == animationIdleInjured)
			{ 
				v = new Vector2(playerGround.position.x - 0.4f, this.playerGround.position.y);
				left = false;
				c2d = Physics2D.OverlapBox(v, new Vector2(0.2f * transform.localScale.x, 0.3f), 0, playerMask);
				if (c2d != null)
				{
					left = true;
				}
				v = new Vector2(playerGround.position.x + 0.4f, this.playerGround.position.y);
				right = false;
				c2d = Physics2D.OverlapBox(v, new Vector2(0.2f * transform.localScale.x, 0.3f), 0, playerMask);
				if (c2d != null)
				{
					right = true;
				}

				if (DeadzoneCamera.instance.em != null)
				{
					if (this.transform.position.x < DeadzoneCamera.instance.em.enemyCollision.position.x)
					{
						skeletonAnimation.Skeleton.ScaleX = 1;
					}
					else
					{
						skeletonAnimation.Skeleton.ScaleX = -1;
					}
				}

				if (left == true && right == false)
				{
					skeletonAnimation.Skeleton.ScaleX = 1;
					newAnimation(animationBorder);
				}
				if (left == false && right == true)
				{
					skeletonAnimation.Skeleton.ScaleX = -1;
					newAnimation(animationBorder);
				}

			}
			bool wasGrounded = isGrounded;
			isGrounded = false;

			// Only the first collider found is kept, because the buffer holds one. Because &&
			// binds before ||, a pass-through or ladder floor grounds the player only when
			// vertical velocity is at most zero, so jumping up through it does not count.
			if (Physics2D.OverlapBoxNonAlloc(playerGround.position, new Vector2(0.6f * transform.localScale.x, 0.3f), 0, c2ds, playerMask) > 0)
			{
				c2d = c2ds[0];
				if (!c2d.CompareTag("PassTroughFloor") && !c2d.CompareTag("LadderGround") || rb.velocity.y <= 0)
				{
					isGrounded = true;
				}
			}
			//Block grounding when passTrough
			if (groundPassTrough != null)
			{
				// A floor the body is still passing through does not ground the player, so
				// dropping through it does not trigger a landing.
				if (isGrounded && Physics2D.IsTouching(groundPassTrough, playerCollision.instance.bodyCollider))
				{

					isGrounded = false;
				}
			}
			// On the frame of landing, unless a death animation is showing, a dust particle is
			// sized by the time spent falling. For example, 0.3 s gives Mathf.Clamp01(0.48), so
			// 0.48. The vibration depends on the same time: falls shorter than 0.55 s pass
			// Clamp(fallingTime, 0.3, 1) as the second argument, and longer falls pass
			// Clamp01(fallingTime) as the first. Gravity is also reset here, which undoes the
			// faster fall set in Update.
			if (isGrounded && !wasGrounded)
			{
				if (!isLaddering)
				{
					if (currentAnimation != animationDeath && currentAnimation != animationDeath2 && currentAnimation != animationLittleDeath && currentAnimation != animationLittleDeath2)
					{
						isJumping = false;
						GameObject particle = Instantiate(particles[8], playerGround.position, Quaternion.identity);
						Vector3 particleScale = Mathf.Clamp01(fallingTime * 1.6f) * Vector3.one;
						particleScale.x *= -skeletonAnimation.Skeleton.ScaleX;
						particle.transform.localScale = particleScale;
						Destroy(particle, 1f);
						sfx.playClip(8);
						UnityEngine.Debug.Log("fallingTime: " + fallingTime);
						if (fallingTime < 0.55f)
						{
							VibrationManager.instance.vibration(0, Mathf.Clamp(fallingTime, 0.3f, 1f), 0f, 0.1f);
						}
						else
						{
							VibrationManager.instance.vibration(Mathf.Clamp01(fallingTime), 0.4f, 0.3f, 0.1f);
						}
						//ANIMATION
						rb.gravityScale = savedGravity;

						//FOR SPINE ANIMATION
						newAnimation(animationLanding);
						if (jumpingAllowed)
							addAnimation(animationIdle);
						else
							addAnimation(animationIdleInjured);
					}
				}
				else
				{
					// While on a ladder, touching ground never counts as grounded.
					isGrounded = false;
				}
			}
			if (isGrounded)
			{
				fallingTime = 0;
			}
			else if (!isLaddering)
			{
				// Time only adds up while airborne, off a ladder and not rising, so the rising
				// part of a jump does not make the landing heavier.
				if (rb.velocity.y <= 0)
				{
					fallingTime += 1 * Time.deltaTime;
				}
			}
		}

		void Update()
		{
			//FOR SPINE ANIMATION
			if (GameManager.instance.gameState == GameManager.GameState.map || GameManager.instance.gameState == GameManager.GameState.end)
			{
				if (currentAnimation != animationDeath && currentAnimation != animationDeath2)
					newAnimation(animationUpgrade);
			}
				
			if (animationsToPlay.Count > 1 && spineAnimationState.GetCurrent(0).IsComplete)
			{
				animationsToPlay.RemoveAt(0);
				currentAnimation = animationsToPlay[0];
			}

			// Every animation is set with loop off. When the same name finishes, it is set again,
			// which makes the last queued animation loop by hand.
			if (currentAnimation != lastAnimation)
			{
				spineAnimationState.SetAnimation(0, currentAnimation, false);
				lastAnimation = currentAnimation;
			}
			else if (spineAnimationState.GetCurrent(0).IsComplete)
			{
				spineAnimationState.SetAnimation(0, currentAnimation, false);
			}

			// Horizontal velocity is cleared each frame and set again only by move, so releasing
			// the stick stops the player at once.
			if (!movingForced)
			{
				vel = rb.velocity;
				vel.x = 0;
				rb.velocity = vel;
			}
			if (GameManager.instance.gameState == GameManager.GameState.text || GameManager.instance.gameState == GameManager.GameState.upgrade || GameManager.instance.gameState == GameManager.GameState.end)
			{
				rb.velocity = Vector2.zero;
			}
			if (GameManager.instance.gameState != GameManager.GameState.play) return;
			if (Time.timeScale == 0) return;

			//Dedicate Fly Fix
			if (rb.velocity.y > 1 && Input.GetAxis("Vertical") > 0.3f && !isJumping)
			{
				vel = rb.velocity;
				vel.y = 0;
				rb.velocity = vel;
			}

			if (dashCoolDown >= 0)
				dashCoolDown -= Time.deltaTime;

			//BLOCK PLAYER FROM GOING DOWN & UP BECAUSE GRAVITY
			if (isLaddering || (isGrounded && !isJumping && !isDashing))
			{
				rb.velocity = Vector2.zero;
			}
			else if (!isGrounded)
			{
				if (rb.velocity.y < 0 && movingAllowed && !isLaddering)
				{
					rb.gravityScale = savedGravity * 1.35f;
				}
			}


			if (GamepadInput.ZoomInDown() || GameManager.instance.gameState == GameManager.GameState.map)
			{
				if (jumpingAllowed)
				{
					if (currentAnimation != animationBorder)
					newAnimation(animationIdle);
				}
				else
					newAnimation(animationIdleInjured);
			}
			else
			{
				// The climb idle set here is replaced later in the frame by moveLadder whenever
				// vertical input is not zero.
				if (isLaddering)
					newAnimation(animationClimbIdle);
				moveValue = GamepadInput.GetAxisHorizontal();
				// Example: last frame 0.5, this frame 0.4, so neither test passes. The player does
				// not move, and 0.4 is stored for comparison. A following 0.45 is larger than 0.4,
				// so it moves the player.
				if(Mathf.Abs(moveValue) > 0.6f || Mathf.Abs(moveValue) > Mathf.Abs(lastMoveValue)){
					changeLastMoveValue = true;
				}
				else
				{
					changeLastMoveValue = false;
					lastMoveValue = moveValue;
					moveValue = 0;
				}
				if (moveValue != 0 || isDashing)
				{
					move(moveValue);
				}
				if (isGrounded) // NEW UPDATE FALL TO IDLE
				{
					if(currentAnimation == animationFall)
					{
						if (jumpingAllowed)
						{
							newAnimation(animationIdle);
						}
						else
						{									
							newAnimation(animationIdleInjured);
						}
					}
				}
				// A walk that ends on the ground plays the walk-end animation first and then idle
				// or injured idle.
				if (isGrounded && !isJumping && moveValue == 0)
				{
					if (lastAnimation == animationLittleWalk || lastAnimation == animationWalk || lastAnimation == animationWalkInjured || lastAnimation == animationWalkStart)
					{
						newAnimation(animationWalkEnd);
						if (jumpingAllowed)
							addAnimation(animationIdle);
						else
							addAnimation(animationIdleInjured);
					}
				}

				if(GamepadInput.GetAxisVertical() != 0 && isOnLadder){
					moveLadder(GamepadInput.GetAxisVertical());
				}

				// passThroughDown returns true whenever a pass-through floor is known, even when
				// the ability is locked. A locked player gets a one-time message instead, marked
				// in save slot message 82 only if addMessage accepted it. The return skips the
				// jump that down plus jump would otherwise cause.
				if (GamepadInput.GetAxisVertical() < 0 && GamepadInput.JumpDown() && !LevelManager.instance.disablePassTroughFloor)
				{
					if(passThroughDown(passTroughAllowed)){
						if (passTroughAllowed)
						{
							if (!sfx.isPlayingSame(2))
							{
								DeadzoneCamera.instance.currentTimeforZoomOut = 0;
								Destroy(Instantiate(particles[2], groundPassTrough.transform), 1);
								sfx.playClip(2);
								VibrationManager.instance.vibration(0.1f, 0.4f, 0.2f, 0.2f);
							}
						}
						else
						{
							if (!SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].messages[82] && UIGameManager.instance.addMessage(LocalizationManager.instance.GetLocalizedValue("Power2"), 5, true))
							{
								SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].messages[82] = true;
							}
						}

						return;
						
					}
				}

				if (GamepadInput.GetAxisVertical() < 0 && GamepadInput.JumpDown())
				{
					if(releaseLadder())
						return;
				}

				if (GamepadInput.JumpDown())
				{
					if (jumpingAllowed)
					{
						jump();
					}
					else if (movingAllowed)
					{
						// An injured player who presses jump gets a short failed-jump animation
						// and, once per save slot, message 14.
						newAnimation(animationJumpInjured);
						addAnimation(animationIdleInjured);
						if (!SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].messages[14] && UIGameManager.instance.addMessage(LocalizationManager.instance.GetLocalizedValue("Story14"), 5, true))
						{
							SaveManager.instance.saveState.slot[SaveManager.instance.saveState.currentSlot].messages[14] = true;
						}
					}
				}
				if (GamepadInput.DashDown() && dashingAllowed && !LevelManager.instance.disableDash)
				{
					dash();
				}
				if (GamepadInput.JumpUp())
				{
					stopJump();
				}
				vel = rb.velocity;
				// maxVelocityY.x is the lower bound and maxVelocityY.y the upper bound for
				// vertical speed.
				vel.y = Mathf.Clamp(vel.y, maxVelocityY.x, maxVelocityY.y);
				rb.velocity = vel;
				//ANIMATION

				if (!isGrounded && isJumping)
				{
					if (rb.velocity.y < 0 && currentAnimation != animationJumpToFall && currentAnimation != animationFall && !isLaddering)
					{
						newAnimation(animationJumpToFall);
						addAnimation(animationFall);
					}
				}
				if (!isGrounded && !isJumping)
				{
					if (rb.velocity.y < 0 && currentAnimation != animationJumpToFall && currentAnimation != animationFall && !isLaddering)
					{
						newAnimation(animationFall);
					}
				}
				if (changeLastMoveValue)
					lastMoveValue = moveValue;
			}
		}

		/// <summary>
		/// Horizontal speed depends on state. Grounded is full speed, or 0.6 when jumping is not
		/// allowed. Ladder is 0.5 and air is 0.8. For example, speed 5 and dir 1 in the air gives
		/// 4. A dash ignores dir and uses dashSpeed in the direction stored by dash.
		/// </summary>
		void move(float dir, bool forced = false)
		{
			if (!movingAllowed) return;
			if (!forced && movingForced) return;
			vel = rb.velocity;
			float finalSpeed = 0;

			if (!isDashing)
			{
				if (isGrounded)
				{
					if (jumpingAllowed)
					{
						finalSpeed = dir * speed;
					}
					else
					{
						finalSpeed = dir * speed * 0.6f;
					}
				}
				else if (isLaddering)
					finalSpeed = dir * speed * 0.5f;
				else
					finalSpeed = dir * speed * 0.8f;
				vel.x = finalSpeed;
			}
			else
				vel.x = dashSpeed * Mathf.Sign(dashDir);
			if (!isDashing)
				skeletonAnimation.Skeleton.ScaleX = dir > 0 ? 1 : -1;
			
			if (isGrounded && !isJumping)
			{
				//ANIMATION
				if (lastMoveValue == 0 || currentAnimation == animationLanding || currentAnimation == animationLittleIdle || currentAnimation == animationIdle || currentAnimation == animationIdleInjured)
				{
					newAnimation(animationWalkStart);
					if (jumpingAllowed)
					{
						GameObject walkParticle = Instantiate(particles[10], playerGround.position, Quaternion.identity);
						Vector3 particleScale = walkParticle.transform.localScale;
						particleScale.x *= -skeletonAnimation.Skeleton.ScaleX;
						walkParticle.transform.localScale = particleScale;
						Destroy(walkParticle, 1);

						addAnimation(animationWalk);
					}
					else
					{
						addAnimation(animationWalkInjured);
					}
				}
			}
			else
			{
			}

			if (isDashing)
			{
				newAnimation(animationDash);
			}
			if (isLaddering)
			{
				if (vel.y < 0)
					newAnimation(animationClimbDown);
				else
					newAnimation(animationClimbUp);
			}

			rb.velocity = vel;
		}

		/// <summary>
		/// The name is mapped to its small variant first, so callers can always pass full-size
		/// names.
		/// </summary>
		public void addAnimation(string anim)
		{
			anim = getLittleAnimation(anim);
			animationsToPlay.Add(anim);
		}

		/// <summary>
		/// Clears the queue and makes the mapped name current, then adds a queue entry through
		/// addAnimation, which applies the mapping once more.
		/// </summary>
		public void newAnimation(string anim)
		{
			anim = getLittleAnimation(anim);
			animationsToPlay.Clear();
			currentAnimation = anim;
			addAnimation(anim);
		}

		/// <summary>
		/// Returns the name unchanged while not shrunk. Otherwise, every full-size name without its
		/// own small variant, such as landing, fall or border, becomes little idle. For example,
		/// walk start becomes little walk.
		/// </summary>
		string getLittleAnimation(string anim)
		{
			if (minimizerCounter <= 0)
				return anim;
			if (anim == animationIdle)
				return animationLittleIdle;
			if (anim == animationWalk)
				return animationLittleWalk;
			if (anim == animationWalkStart)
				return animationLittleWalk;
			if (anim == animationWalkEnd)
				return animationLittleIdle;
			if (anim == animationDash)
				return animationLittleDash;
			if (anim == animationJump)
				return animationLittleJump;
			if (anim == animationJumpStart)
				return animationLittleJump;
			if (anim == animationJumpToFall)
				return animationLittleJump;
			if (anim == animationClimbUp)
				return animationLittleClimbUp;
			if (anim == animationClimbDown)
				return animationLittleClimbDown;
			if (anim == animationClimbIdle)
				return animationLittleClimbIdle;
			if (anim == animationDeath)
				return animationLittleDeath;
			if (anim == animationDeath2)
				return animationLittleDeath2;
			return animationLittleIdle;
		}

		public void startLaddering()
		{
			isLaddering = true;
			rb.gravityScale = 0;
		}
		/// <summary>
		/// Climbing upward is refused if the player is more than 2 units above the ladder's
		/// position. Going down disables the ladder's top floor, taken as its second BoxCollider2D,
		/// for 1 second so the player can climb through it. In the vertical speed the
		/// Time.deltaTime terms cancel to ladderSpeed * 0.014, so ladderSpeed 200 gives 2.8 either
		/// way. When horizontal speed is at most 0.05, the player is pulled toward the ladder's x
		/// position.
		/// </summary>
		void moveLadder(float dir)
		{
			if (!isLaddering || rb.gravityScale != 0)
			{
				if (ladder.transform.position.y + 2 < transform.position.y && dir > 0)
					return;
				startLaddering();
			}
			if (dir < 0)
			{
				if (!groundPassTrough)
				{
					UnityEngine.Debug.Log("groundPassTrough determination");
					groundPassTrough = ladder.GetComponentsInChildren<BoxCollider2D>()[1];
				}
				passThroughDown(true, 1);
				newAnimation(animationClimbDown);
			}
			else
				newAnimation(animationClimbUp);
			vel = rb.velocity;
			vel.y = ladderSpeed * Time.deltaTime * Mathf.Sign(dir) * (0.014f / Time.deltaTime);
			if (Mathf.Abs(vel.x) <= 0.05f)
			{
				float centerOffset = ladder.transform.position.x - this.transform.position.x;
				vel.x = ladderSpeed * Time.deltaTime * centerOffset;
			}
			rb.velocity = vel;
		}

		/// <summary>
		/// For 0.1 s the forced move's velocity holds, because Update does not zero x while
		/// movingForced is set. Afterwards all velocity is cleared.
		/// </summary>
		public void moveForcedAfterTeleport(float dir)
		{
			movingForced = true;
			StartCoroutine(iMoveForcedAfterTeleport(dir));
		}
		IEnumerator iMoveForcedAfterTeleport(float dir)
		{
			move(dir, true);
			yield return new WaitForSeconds(0.1f);
			movingForced = false;
			rb.velocity = Vector2.zero;
		}

		/// <summary>
		/// Disables the floor and makes it a trigger only when pta is true, then turns it back on t
		/// seconds later by name through Invoke. The result tells only whether a floor was known.
		/// </summary>
		bool passThroughDown(bool pta, float t = 0.4f)
		{
			if (groundPassTrough)
			{
				if (pta)
				{
					groundPassTrough.isTrigger = true;
					groundPassTrough.enabled = false;

					Invoke("passThroughOff", t);
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Restores the floor only if it is still a trigger, then forgets it so the next floor must
		/// be assigned again.
		/// </summary>
		void passThroughOff()
		{
			if (groundPassTrough != null)
			{
				if (groundPassTrough.isTrigger)
				{
					groundPassTrough.enabled = true;
					groundPassTrough.isTrigger = false;
					groundPassTrough = null;
				}
			}
		}

		/// <summary>
		/// The ground jump needs ground and the released-button latch, and sets jumpCount to 0. The
		/// air jump needs jumpCount 0, which only a ground jump sets, so a dash, which sets it to
		/// 1, blocks the air jump until the next ground jump. Jump force is scaled by localScale.z.
		/// For example, jumpForce 10 at scale 0.5 gives 5.
		/// </summary>
		void jump()
		{
			if (isDashing || isLaddering) return;
			vel = rb.velocity;
			if (isGrounded && doubleJump)
			{
				vel.y = jumpForce * transform.localScale.z;
				doubleJump = false;
				jumpCount = 0;
				isJumping = true;
				GameObject particle = Instantiate(particles[6], this.playerGround.position, Quaternion.identity);
				Destroy(particle, 1);
				sfx.playClip(6);
				VibrationManager.instance.vibration(0.4f, 0, 0.1f, 0);
				//ANIMATION
				newAnimation(animationJumpStart);
				addAnimation(animationJump);
			}
			else if (doubleJump && doubleJumpAllowed && !LevelManager.instance.disableDoubleJump && jumpCount == 0)
			{
				vel.y = jumpForce * transform.localScale.z;
				doubleJump = false;
				jumpCount++;
				rb.gravityScale = savedGravity;
				GameObject particle = Instantiate(particles[0], this.playerGround);
				particle.transform.localPosition = new Vector3(0, 0.8f, 0);
				Destroy(particle, 1);
				sfx.playClip(0);
				VibrationManager.instance.vibration(0, 0.7f, 0, 0.2f);
				//ANIMATION
				newAnimation(animationJump);
			}
			else return;
			rb.velocity = vel;
			releaseLadder();
		}

		/// <summary>
		/// Releasing jump re-arms the latch and cuts any rise to a quarter for variable jump
		/// height. For example, 8 becomes 2.
		/// </summary>
		void stopJump()
		{
			doubleJump = true;
			if (rb.velocity.y <= 0) return;
			vel = rb.velocity;
			vel.y *= 0.25f;
			rb.velocity = vel;
		}

		/// <summary>
		/// The result lets Update stop processing input for the frame once the player leaves a
		/// ladder.
		/// </summary>
		public bool releaseLadder()
		{
			if (isLaddering)
			{
				isLaddering = false;
				this.rb.gravityScale = savedGravity;

				newAnimation(animationFall);
				return true;
			}
			return false;
		}

		/// <summary>
		/// The dash turns gravity off and freezes Y so the path stays flat. stopDashing runs after
		/// dashTime through Invoke.
		/// </summary>
		void dash()
		{
			if (dashCoolDown > 0) return;
			dashCoolDown = dashCoolDownTime;
			isDashing = true;
			dashDir = skeletonAnimation.Skeleton.ScaleX;
			jumpCount = 1;
			rb.gravityScale = 0;
			vel = rb.velocity;
			vel.y = 0;
			rb.velocity = vel;
			rb.constraints = RigidbodyConstraints2D.FreezePositionY | RigidbodyConstraints2D.FreezeRotation;
			GameObject particle = Instantiate(particles[1], this.transform);
			if (skeletonAnimation.Skeleton.ScaleX == 1)
			{
				particle.transform.localScale = -Vector3.one;
			}
			Destroy(particle, 1);
			sfx.playClip(1);
			Invoke("stopDashing", dashTime);
			VibrationManager.instance.vibration(0, 0.8f, 0, 0.7f);
		}

		/// <summary>
		/// Skipped in the dead state. Otherwise it puts back the constraints and gravity that dash
		/// changed.
		/// </summary>
		void stopDashing()
		{
			if (GameManager.instance.gameState == GameManager.GameState.dead) return;
			isDashing = false;
			//ANIMATION
			newAnimation(animationIdle);
			vel = rb.velocity;
			vel.x = 0;
			rb.velocity = vel;
			rb.constraints = RigidbodyConstraints2D.FreezeRotation;
			rb.gravityScale = savedGravity;
		}
		/// <summary>
		/// Counts shrink requests that have not been undone by a restore.
		/// </summary>
		int minimizerCounter;
		/// <summary>
		/// Nested shrinks need the same number of restores. For example, shrink once: counter 1,
		/// scale applied. A second shrink to the same scale brings the counter to 2 but returns
		/// false. The first restore lowers it to 1 and returns false. The second restore applies
		/// Vector3.one and resets the counter. The child skeleton is set to 0.7 at normal size and
		/// 1 when shrunk. Walk is re-requested so the right-sized walk plays. Returns true only
		/// when the scale actually changed.
		/// </summary>
		public bool minimizeMaximize(Vector3 scale)
		{
			if (scale != Vector3.one)
				minimizerCounter++;
			if (transform.localScale != scale)
			{
				if (scale == Vector3.one && minimizerCounter > 1)
				{
					minimizerCounter--;
					return false;
				}
				transform.localScale = scale;
				Destroy(Instantiate(particles[4], this.transform), 1);
				sfx.playClip(5);
				if (scale == Vector3.one)
				{
					minimizerCounter = 0;
					VibrationManager.instance.vibration(0.4f, 0, 0.3f, 0);
					skeletonAnimation.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);

					//FOR SPINE ANIMATION
					if (currentAnimation == animationLittleWalk)
						newAnimation(animationWalk);
				}
				else
				{
					VibrationManager.instance.vibration(0.1f, 0.4f, 0.3f, 0.3f);
					skeletonAnimation.transform.localScale = Vector3.one;

					//FOR SPINE ANIMATION
					if (currentAnimation == animationWalk)
						newAnimation(animationWalk);
				}
				return true;
			}
			return false;
		}
	}
