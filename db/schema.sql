-- DMS 数据库结构（PostgreSQL）

create table dms_public_document (
    object_id varchar(50) primary key,
    object_name varchar,
    parent_object_id varchar(50),
    object_type numeric,
    topic_name varchar,
    summary varchar,
    last_name varchar,
    file_size numeric,
    seq_no numeric,
    remark varchar,
    delete_flag numeric,
    create_user varchar(50),
    create_date timestamp,
    modify_user varchar(50),
    modify_date timestamp,
    a1 varchar, a2 varchar, a3 varchar, a4 varchar, a5 varchar, a6 varchar, a7 varchar, a8 varchar, a9 varchar,
    a10 varchar, a11 varchar, a12 varchar, a13 varchar, a14 varchar, a15 varchar, a16 varchar, a17 varchar,
    b1 varchar, b2 varchar, b3 varchar, b4 varchar, b5 varchar, b6 varchar, b7 varchar, b8 varchar, b9 varchar,
    b10 varchar, b11 varchar,
    c1 varchar, c2 varchar, c3 varchar, c4 varchar, c5 varchar, c6 varchar, c7 varchar
);
create index ix_dms_public_document_parent on dms_public_document (parent_object_id);

create table dms_power (
    p_id varchar(50) primary key,
    object_id varchar(50),
    user_id varchar(50),
    user_type numeric,
    power_level numeric,
    seq_no numeric,
    create_user varchar(50),
    create_date timestamp
);
create index ix_dms_power_object on dms_power (object_id);

create table dms_attachment (
    file_id varchar(50) primary key,
    object_id varchar(50),
    object_type numeric,
    file_name varchar,
    file_path varchar,
    upload_date timestamp,
    upload_user varchar(50)
);

create table wis_productfile (
    pf_id serial primary key,
    material_id varchar(50),
    isdefault int,
    version varchar(50),
    typeid int,
    update_time timestamp,
    update_userid varchar(50),
    path varchar
);

create table sys_user (
    user_id varchar(50) primary key,
    user_name varchar(100)
);

create table sys_role (
    role_id varchar(50) primary key,
    role_name varchar(100)
);

create table sys_user_role (
    user_id varchar(50) not null,
    role_id varchar(50) not null,
    primary key (user_id, role_id)
);

create table sys_operation_log (
    id serial primary key,
    module varchar(50),
    page varchar(100),
    op_code int,
    content varchar,
    user_id varchar(50),
    op_date timestamp
);

insert into sys_user (user_id, user_name) values ('ADMIN', '管理员');
insert into sys_role (role_id, role_name) values ('SYSADMIN', '系统管理员'), ('DOCADMIN', '文档管理员');
