using System;
using Chronos.Reflection;
namespace Chronos{public interface IComponentTimeline{void Initialize();void OnStartOrReEnable();void Update();void FixedUpdate();void OnDisable();void AdjustProperties();void Reset();}public interface IComponentTimeline<T>:IComponentTimeline where T:UnityEngine.Component{T component{get;}}}
namespace Chronos{public interface IRecorder{void Reset();int EstimateMemoryUsage();}}
namespace Chronos{public interface IParticleSystemTimeline:IComponentTimeline<UnityEngine.ParticleSystem>,IComponentTimeline{float playbackSpeed{get;set;}float time{get;set;}bool enableEmission{get;set;}bool isPlaying{get;}bool isPaused{get;}bool isStopped{get;}void Play(bool withChildren=true);void Pause(bool withChildren=true);void Stop(bool withChildren=true);bool IsAlive(bool withChildren=true);}}
namespace Chronos{public interface IRigidbodyTimeline{float mass{get;set;}float drag{get;set;}float angularDrag{get;set;}}}
namespace Chronos{public delegate void ForwardAction();public delegate T ForwardFunc<T>();}
namespace Chronos{public delegate void BackwardAction();public delegate void BackwardFunc<T>(T transfer);}
namespace Chronos.Reflection{[Flags]public enum TypeFamily{None=0,All=-1,Value=1<<0,Reference=1<<1,Primitive=1<<2,Array=1<<3,Class=1<<4,Enum=1<<5,Interface=1<<6,Void=1<<7}}
namespace Chronos{public enum ClockBlend{Multiplicative,Additive}}
namespace Chronos{public enum TimeState{Accelerated,Normal,Slowed,Paused,Reversed}}
namespace Chronos{public enum TimelineMode{Local,Global}}
namespace Chronos{public enum Severity{Ignore,Warn,Error}}
namespace Chronos{public enum AreaClockMode{Instant,PointToEdge,DistanceFromEntry}}
namespace Chronos{public interface IAreaClock{void Release(Timeline timeline);void ReleaseAll();float TimeScale(Timeline timeline);float timeScale{get;}AreaClockMode mode{get;}ClockBlend innerBlend{get;set;}bool ContainsPoint(UnityEngine.Vector3 point);UnityEngine.AnimationCurve curve{get;set;}}}
