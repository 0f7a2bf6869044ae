/*
 * Declares two parameterless void delegate types, an animation-state enum and the IDriver callback
 * interface; Ani and IDriver have no access modifier, so both are internal.
 */
namespace CarControl
{
	public delegate void DVoidNoParams();

	enum Ani{RunningA, RunningB,Bianxing}

	interface IDriver
	{
		void OnIntoGame();
		void OnWake();
		void OnOilEnd();
		void OnRunning();
		void Speak(string name);
		void OnSpeedUp();
		void OnJump();
		void OnHited();
        void OnStart();
        void OnCha();
        void OnNgas();
        void OnHitCarFly();
        void ImportAudios();
	}

	public delegate void UpdatePosition();
}
