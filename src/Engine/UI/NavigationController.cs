/*
 * Keeps a stack of view controllers above a fixed root and runs their lifecycle callbacks as
 * screens are pushed, popped or covered by pop-ups. The root is never on the stack. When the stack
 * is empty the root is the visible screen and topViewController is null; otherwise
 * topViewController is the stack's top. A push hides the current screen, shows the new one, then
 * pushes it and calls viewConstructed. A pop hides and unloads the top and shows whatever lies
 * beneath it. The static wrappers go through sharedInstance, which must be assigned before they
 * are used.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Engine.UI
{
    public class NavigationController
    {
        /// <summary>
        /// Assigned from outside after construction. The static push and pop helpers and
        /// ProcessBackButton read it, so they fail until it is set.
        /// </summary>
        public static NavigationController sharedInstance;
        
        /// <summary>
        /// Holds only pushed controllers; the root stays outside it.
        /// </summary>
        private Stack<ViewControllerBase> viewControllersStack;
        protected ViewControllerBase rootViewController;
        /// <summary>
        /// Null whenever the stack is empty; otherwise the same object as the stack's top.
        /// </summary>
        protected ViewControllerBase topViewController;
        
        /// <summary>
        /// Links the root back to this controller and shows it. Nothing is pushed, so the stack
        /// starts empty.
        /// </summary>
        public NavigationController(ViewControllerBase rootViewController)
        {
            viewControllersStack = new Stack<ViewControllerBase>();

            this.rootViewController = rootViewController;
            this.rootViewController.navigationController = this;
            setViewControllerVisibility(this.rootViewController,true);
        }

        /// <summary>
        /// Sends the back action to whichever screen is showing: the root when nothing is pushed,
        /// otherwise the top. It reads sharedInstance, not this instance.
        /// </summary>
        public void ProcessBackButton() {
            if (sharedInstance.viewControllersStack.Count == 0) {
                sharedInstance.rootViewController.viewWillBackAction();
            } else {
                sharedInstance.topViewController.viewWillBackAction();
            }
        }
        
        ~NavigationController ()
        {
            viewControllersStack.Clear();
            viewControllersStack = null;
        }
        
        #region pop methods substitutions
        /// <summary>
        /// Returns null instead of throwing when the stack is empty.
        /// </summary>
        ViewControllerBase popViewControllerLocal()
        {
            if (viewControllersStack.Count == 0)
            {
                return null;
            }
            else 
            {
                return viewControllersStack.Pop();
            }
        }

        public ViewControllerBase PeekViewController() {
            return topViewController;
        }

        public static ViewControllerBase popView() 
        {
            return sharedInstance.popViewController();
        }
        
        /// <summary>
        /// Hides the top, unloads it, then shows the new top, or the root if nothing is left.
        /// Example: a stack of [A, B] with B on top becomes [A]; A is shown and B is returned.
        /// </summary>
        public ViewControllerBase popViewController()
        {

            setViewControllerVisibility(topViewController, false);

            ViewControllerBase toDisappear = popViewControllerLocal();
            toDisappear.unloadView();
            
            if (viewControllersStack.Count == 0)
            {
                topViewController = null;
                setViewControllerVisibility(rootViewController, true);
            }
            else 
            {
                topViewController = viewControllersStack.Peek();
                setViewControllerVisibility(topViewController, true);
            }

            return toDisappear;
        }

        public static void PopToRootController() {
            sharedInstance.popToRootController();
        }
        
        /// <summary>
        /// Pops one controller at a time, hiding and unloading each before taking the next, then
        /// shows the root. On an empty stack it only shows the root again.
        /// </summary>
        public void popToRootController()
        {
            while(viewControllersStack.Count > 0) 
            {
                ViewControllerBase toDisappear = popViewControllerLocal();
                setViewControllerVisibility(toDisappear, false);
                toDisappear.unloadView();
            }
            
            topViewController = null;
            setViewControllerVisibility(rootViewController, true);
        }
        #endregion
       


        /// <summary>
        /// Each direction fires its will/did pair back to back, so a screen receives both callbacks
        /// in one call.
        /// </summary>
        private void setViewControllerVisibility(ViewControllerBase viewController, bool isVisible)
        {
            if (isVisible)
            {
                viewController.viewWillAppear();
                viewController.viewDidAppear();
            }
            else 
            {
                viewController.viewWillDisAppear();
                viewController.viewDidDisAppear();
            }
        }


        #region push methods substitutions
        /// <summary>
        /// Clears everything pushed, then shows the given controller as the only entry above the
        /// root. The root receives a hide right after popToRootController has shown it.
        /// </summary>
        public ViewControllerBase pushViewControllerToRoot (ViewControllerBase viewController)
        {
            if(viewControllersStack.Count > 0) {
                popToRootController();
            }

            viewController.navigationController = this;
            setViewControllerVisibility(rootViewController, false);
            setViewControllerVisibility(viewController, true);
            AddViewToStack(viewController);
            return viewController;
        }

        public static ViewControllerBase pushView(ViewControllerBase viewController) {
           return sharedInstance.pushViewController(viewController);
        }

        public ViewControllerBase pushViewController(ViewControllerBase viewController)
        {
            viewController.navigationController = this;
            
            if(viewControllersStack.Count == 0) 
            {
                setViewControllerVisibility(rootViewController, false);
            }
            else 
            {
                setViewControllerVisibility(topViewController, false);
            }
            
            setViewControllerVisibility(viewController, true);
            AddViewToStack(viewController);
            return viewController;
        }

        public static ViewControllerBase pushViewPopUp(ViewControllerBase viewController) {
            return sharedInstance.pushViewControllerPopup(viewController);
        }

        /// <summary>
        /// Unlike a normal push, the covered screen gets only viewWillDisAppear and not
        /// viewDidDisAppear. Popping the pop-up later still calls both show callbacks on it.
        /// </summary>
        public ViewControllerBase pushViewControllerPopup(ViewControllerBase viewController)
        {
            viewController.navigationController = this;
            
            if(viewControllersStack.Count != 0) 
            {
                topViewController.viewWillDisAppear();
            }
            else 
            {
                rootViewController.viewWillDisAppear();
            }
            
            setViewControllerVisibility(viewController, true);
            AddViewToStack(viewController);
            return viewController;
        }

      
        #endregion

        /// <summary>
        /// Runs after the show callbacks, so a pushed controller gets viewConstructed after
        /// viewWillAppear and viewDidAppear.
        /// </summary>
        private void AddViewToStack(ViewControllerBase viewController) 
        {
            viewControllersStack.Push(viewController);
            
            topViewController = viewController;
            viewController.viewConstructed();
        }

    }
}
