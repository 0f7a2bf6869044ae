/*
 * Runs a timed boost mode that replaces normal collision handling: a single shared instance is
 * started by Start, which opens or extends a seven-second window, speeds the player up, attaches a
 * particle effect, blocks game end and spawns many NPCs. CheckHit calls CheckTimeOut on every NPC
 * check, so expiry is noticed there and control passes to GhostChecker.
 */
using UnityEngine;
using Audio;

namespace CarControl
{
	class NGasHitChecker : DynamicHitChecker
	{
		/// <summary>
		/// Cleared on timeout, so the next GetInstance builds a new checker.
		/// </summary>
		static NGasHitChecker _instance;
		float _endTime;
		Transform _nGas;
		private bool creating;

		public NGasHitChecker()
		{
			_level = 3;
		}

		public static NGasHitChecker GetInstance()
		{
			return _instance ?? (_instance = new NGasHitChecker());
		}

		public override void PreCheck()
		{
			Player.SpeedUp(0.1f);
		}

		public void Start()
		{
			Player = BaseCar.player;
			//if last level still going on, let it going
			if (_endTime > Time.time)
			{
				_endTime += 7;
				if (_nGas == null)
				{
					_nGas = ParticalControl.GetParticalInstance(Player.NGasParticalName);
				}
				return;
			}
			_endTime = Time.time + 7;

			//particle control
			_nGas = ParticalControl.GetParticalInstance(Player.NGasParticalName);

			//setup level
			ChangeChecker();

			//speed up player
			if(Player.velocity < Player.velocityStep1)
			{
				Player.velocity = Player.velocityStep1;
			}
			Player.SpeedUp(0.2f);

			// Game end stays blocked until CheckTimeOut sees the window expire.
			Player.allowEndGame = false;
			creating = true;
			MainCamera.CreateAlotNpc();
			AudioPlayer.PlayAudio("Ngas");
            GamePagePanel.Instance.ShowDriverFeature();

            Player.driver.OnNgas();
        }

		protected override int getPassScore()
		{
			var score = Random.Range(300, 800);
			return score;
		}

		public void CheckTimeOut()
		{
			if (_endTime < Time.time)
			{
				//destroy self
				_instance = null;

				//change level
				Player.DynamicHitChecker = DynamicHitChecker.GhostChecker;
				DynamicHitChecker.GhostChecker.CheckTimeOut();
				Player.allowEndGame = true;
				
			}else if(_endTime < Time.time + 1)
			{
				//remove fire effect at the end
				if (_nGas)
				{
					Object.Destroy(_nGas.gameObject);
					_nGas = null;
				}
			}else
			{
				#region calculate NC npc speed

				_nGas.position = Player.position;
				// With velocity 40 and CVNpc 10 the term is 0.02, so dense spawning switches to
				// normal about 2.02s before the end.
				if (creating &&  Time.time + 0.6f/(Player.velocity - MainCamera.CVNpc) + 2 > _endTime)
				{
					creating = false;
					MainCamera.CreateNormalNpc();
				}
				#endregion
			}
			
		}



        public override bool CheckHit(NpcCarControler car)
        {
			//time out
			CheckTimeOut();

			//add score
			pass(car);

            //hit
            if (Player.position.y >= car.height) return false;
            CarPosition = car.transform.position;
            Distance = CarPosition.z - Player.position.z;
            //NPC车距离玩家过远，一定不会碰撞
            if (Distance > 150 || Distance < -30) return true;
            //NPC车道号和玩家车道号差值大于1，一定不会碰撞
            var laneDist = (car.GetLane() - Player.GetLane());
            // Cars more than one lane apart cannot touch.
            if (Mathf.Abs(laneDist) > 1) return false;
            /**********************可能碰撞 **********************************************/
            BodyLen = car.HalfLength + Player.HalfLength;
            if (Distance > -BodyLen && Distance < BodyLen)
            {
                // A same-lane overlap destroys the NPC; an adjacent-lane overlap knocks it away.
                if (car.canExplode && Player.canExplode && laneDist == 0)
				{
					var effect = ParticalControl.GetParticalInstance("CarExplodeParticle");
					effect.position = CarPosition;
					car.IsFly = true;
					Object.Destroy(car.gameObject);//直接爆炸NPC车的时候，要消除碰撞盒
				}
				else if (Distance < BodyLen)
                {
                    car.HitFly();
                }

            }


            // Overlaps never end the game during this mode.
            return false;
        }

	}
}
