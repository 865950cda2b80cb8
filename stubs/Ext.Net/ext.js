/* Stand-in for the Ext.NET client library: draws stores, grids, data views and trees, and posts
   direct methods and events with the page's own form. Only what the site's pages use. */
var App = { direct: {} };
var Ext = {
  stores: {}, trees: {},
  onReady: function (fn) { document.readyState === 'loading' ? document.addEventListener('DOMContentLoaded', fn) : fn(); },
  get: function (id) { return document.getElementById(id); },
  val: function (id) { return Ext.get(id).value; },
  esc: function (s) { var d = document.createElement('div'); d.textContent = s == null ? '' : s; return d.innerHTML; },
  setValue: function (id, v) {
    var el = Ext.get(id);
    if (/INPUT|TEXTAREA|SELECT/.test(el.tagName)) el.value = v == null ? '' : v; else el.textContent = v == null ? '' : v;
  },
  hide: function (id, h) { Ext.get(id).style.display = h ? 'none' : ''; },
  show: function (id) { Ext.hide(id, false); },
  msg: function (title, html, fn) {
    var box = document.createElement('div');
    box.className = 'x-window x-msg';
    box.innerHTML = '<div class="x-title">' + Ext.esc(title) + '</div><div>' + html + '</div><button type="button">确定</button>';
    box.lastChild.onclick = function () { box.remove(); if (fn) fn(); };
    document.body.appendChild(box);
  },
  notify: function (title, html) {
    var box = document.createElement('div');
    box.className = 'x-notify';
    box.style.bottom = 8 + 56 * document.querySelectorAll('.x-notify').length + 'px';
    box.innerHTML = '<b>' + Ext.esc(title) + '</b><div>' + html + '</div>';
    document.body.appendChild(box);
    setTimeout(function () { box.remove(); }, 4000);
  },
  post: function (extra, success) {
    var data = new FormData(document.forms[0]);
    for (var k in extra) data.append(k, extra[k]);
    fetch(location.href, { method: 'POST', body: data, credentials: 'same-origin' })
      .then(function (r) { return r.ok ? r.json() : r.text().then(function (t) { throw t; }); })
      .then(function (o) { if (o.script) new Function(o.script)(); if (success) success(o.result); })
      .catch(function (e) { Ext.msg('错误', Ext.esc(String(e)).substring(0, 2000)); });
  },
  call: function (name, args, successFn) {
    args = Array.prototype.slice.call(args);
    var last = args[args.length - 1], opts = last && typeof last === 'object' && !Array.isArray(last) ? args.pop() : {};
    Ext.post({ __ext_method: name, __ext_args: JSON.stringify(args) }, opts.success || successFn);
  },
  event: function (uid, params, success) { Ext.post({ __ext_event: uid, __ext_params: JSON.stringify(params || {}) }, success); },
  submit: function (uid) { Ext.get('__ext_click').value = uid; document.forms[0].submit(); },
  store: function (id, rows, uid) {
    var s = Ext.stores[id] || (Ext.stores[id] = { views: [] });
    s.rows = rows; if (uid) s.uid = uid;
    s.views.forEach(function (v) { v(); });
  },
  reload: function (storeId) { Ext.event(Ext.stores[storeId].uid); },
  bind: function (storeId, draw) {
    var s = Ext.stores[storeId] || (Ext.stores[storeId] = { views: [], rows: [] });
    s.views.push(function () { draw(s.rows || []); });
    draw(s.rows || []);
  },
  grid: function (id, storeId, columns, idProperty) {
    var el = Ext.get(id), sel = Ext.get(id + '_sel');
    Ext.bind(storeId, function (rows) {
      var table = el.getElementsByTagName('table')[0];
      table.innerHTML = '<tr>' + columns.map(function (c) { return '<th>' + Ext.esc(c[1]) + '</th>'; }).join('') + '</tr>';
      sel.value = '';
      rows.forEach(function (rec, i) {
        var tr = table.insertRow(-1);
        tr.record = rec; tr.recordId = idProperty ? rec[idProperty] : String(i);
        tr.innerHTML = columns.map(function (c) { return '<td>' + Ext.esc(rec[c[0]]) + '</td>'; }).join('');
        tr.onclick = function () {
          tr.classList.toggle('sel');
          sel.value = Ext.selected(id).map(function (r) { return r.recordId; }).join(',');
        };
      });
    });
  },
  selected: function (id) { return Array.prototype.slice.call(Ext.get(id).querySelectorAll('tr.sel')); },
  view: function (id, storeId, tpl, click, dblclick) {
    var el = Ext.get(id);
    Ext.bind(storeId, function (rows) {
      el.innerHTML = '';
      rows.forEach(function (rec) {
        var item = document.createElement('div');
        item.className = 'x-item';
        item.innerHTML = tpl.replace(/\{(\w+)\}/g, function (m, f) { return Ext.esc(rec[f]); });
        item.onclick = function () {
          Array.prototype.forEach.call(el.children, function (c) { c.classList.remove('sel'); });
          item.classList.add('sel'); click(rec);
        };
        item.ondblclick = function () { dblclick(rec); };
        el.appendChild(item);
      });
    });
  },
  tree: function (id, nodes, handler) {
    if (handler) Ext.trees[id] = handler;
    var root = Ext.get(id).lastChild;
    function draw(list) {
      var ul = document.createElement('ul');
      list.forEach(function (node) {
        var li = document.createElement('li'), span = document.createElement('span');
        li.node = node;
        span.textContent = node.text; span.className = 'x-node';
        li.appendChild(span);
        var sub = node.children && node.children.length ? draw(node.children) : null;
        if (sub) { sub.style.display = node.expanded ? '' : 'none'; li.appendChild(sub); }
        span.onclick = function () {
          if (sub) sub.style.display = sub.style.display === 'none' || !span.classList.contains('sel') ? '' : 'none';
          Array.prototype.forEach.call(root.querySelectorAll('.x-node'), function (s) { s.classList.remove('sel'); });
          span.classList.add('sel');
          Ext.trees[id](node);
        };
        ul.appendChild(li);
      });
      return ul;
    }
    root.innerHTML = '';
    root.appendChild(draw(nodes));
  }
};
document.write('<style>.x-panel,.x-grid,.x-tree,.x-dataview{border:1px solid #99bbe8;margin:4px;padding:4px}' +
  '.x-title{background:#dfe8f6;font-weight:bold;padding:2px}.x-window{position:fixed;top:10%;left:25%;min-width:320px;background:#fff;border:1px solid #99bbe8;padding:4px;z-index:10;max-height:80%;overflow:auto}' +
  '.x-msg{z-index:20}.x-notify{position:fixed;right:8px;bottom:8px;background:#ffe;border:1px solid #cc9;padding:6px}' +
  '.x-field label{display:inline-block;width:110px}.x-field{margin:2px}.sel{background:#c3daf9}.x-node,.x-item,tr{cursor:pointer}' +
  '.x-item{display:inline-block;width:120px;margin:4px;text-align:center}</style>');
