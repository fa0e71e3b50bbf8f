/*
 * Base for screen controllers that a navigation controller drives. Subclasses build their
 * viewObject in their constructors and override the lifecycle hooks. The base shows the view on
 * viewDidAppear, hides it on viewDidDisAppear and destroys it in unloadView.
 */
using UnityEngine;
namespace Engine.UI
{
	public class ViewControllerBase
	{
		public UIRoot m_uiRoot;
		private GameObject _viewObject;
		private NavigationController m_navigationController;
		
		public ViewControllerBase ()
		{
		}	
		
		
		// Propertie
		public GameObject  viewObject {
			get {
				return _viewObject;
			}
			set {
				_viewObject = value;
			}
		}	

		public NavigationController  navigationController {
			get {
				return m_navigationController;
			}
			set {
				m_navigationController = value;
			}
		}
		
		// Virutal
		
		public virtual void viewWillBackAction ()
		{
		}
			
		public virtual void viewWillAppear ()
		{
		}
	
		public virtual void viewDidAppear ()
		{
			// Requires viewObject to be assigned before the view appears.
			viewObject.SetActive (true);
		}
	
		public virtual void viewWillDisAppear ()
		{
		}
		public virtual void viewDidDisAppear ()
		{
			if(viewObject){
				viewObject.SetActive (false);
				
			}
		}
		
		public virtual void viewConstructed ()
		{
			
		}
		
		public virtual void unloadView ()
		{
			NGUITools.Destroy(viewObject);
		}

	}
}
